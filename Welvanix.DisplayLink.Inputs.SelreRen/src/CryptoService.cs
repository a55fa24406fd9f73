using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Welvanix.DisplayLink.Inputs.SelreRen
{
    /// <summary>
    /// Provides utility methods for encrypting and decrypting strings.
    /// </summary>
    public class CryptoService
    {
        /// <summary>
        /// Encrypt and decrypt must use these same salt bytes, or the same secret derives a
        /// different key.
        /// </summary>
        private static byte[] _salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
        /// <summary>
        /// Encrypts the specified string using the TripleDES algorithm with a key derived from the provided shared secret.
        /// </summary>
        /// <remarks>The initialization vector (IV) is prepended, together with its length, to
        /// the encrypted data. To decrypt the data, the same IV and key must be used.</remarks>
        /// <param name="plainText">The plain text to encrypt. This parameter cannot be null or empty.</param>
        /// <param name="sharedSecret">The secret key used for encryption. This parameter cannot be null or empty.</param>
        /// <returns>A Base64-encoded string representing the encrypted data, including the initialization vector (IV).</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="plainText"/> or <paramref name="sharedSecret"/> is null or empty.</exception>
        public string EncryptStringAES(string plainText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                throw new ArgumentNullException(nameof(plainText));
            }

            if (string.IsNullOrEmpty(sharedSecret))
            {
                throw new ArgumentNullException(nameof(sharedSecret));
            }

            string outStr;
            TripleDESCryptoServiceProvider aesAlg = null;

            try
            {
                // generate the key from the shared secret and the salt
                var key = new Rfc2898DeriveBytes(sharedSecret, _salt);
                
                // create encryptor
                aesAlg = new TripleDESCryptoServiceProvider();
                // TripleDES KeySize defaults to 192 bits, so this takes 24 bytes. It must be the
                // first GetBytes call on this instance, because later calls return further bytes.
                aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
                var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                
                using (var msEncrypt = new MemoryStream())
                {
                    // Output layout is the 4-byte IV length in machine byte order, then the IV,
                    // then the ciphertext. With the 8-byte TripleDES IV, a little-endian host
                    // writes 08 00 00 00 first.
                    byte[] ivLength = BitConverter.GetBytes(aesAlg.IV.Length);
                    msEncrypt.Write(ivLength, 0, 4);
                    msEncrypt.Write(aesAlg.IV, 0, aesAlg.IV.Length);

                    using (var csEncrypt =new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (var swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                    }

                    // The array is read only after the CryptoStream is disposed, because disposal
                    // writes the final padded block. ToArray still works on the closed
                    // MemoryStream.
                    outStr = Convert.ToBase64String(msEncrypt.ToArray());
                }
            }
            finally
            {
                // Clears the key material even when encryption throws.
                aesAlg?.Clear();
            }

            return outStr;
        }

        /// <summary>
        /// Decrypts a Base64-encoded string using the TripleDES algorithm and a shared secret key.
        /// </summary>
        /// <remarks>The first 4 bytes of the cipher text represent the length of the initialization
        /// vector (IV), followed by the IV itself and the encrypted data. The shared secret key is used
        /// to derive the decryption key via a PBKDF2 key derivation function.</remarks>
        /// <param name="cipherText">The Base64-encoded string representing the encrypted data to be decrypted. This parameter cannot be null  or
        /// empty.</param>
        /// <param name="sharedSecret">The shared secret key used to derive the decryption key. This parameter cannot be null or empty.</param>
        /// <returns>The decrypted plain text as a string.</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="cipherText"/> or <paramref name="sharedSecret"/> is null or empty.</exception>
        public string DecryptStringAES(string cipherText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                throw new ArgumentNullException(nameof(cipherText));
            }

            if (string.IsNullOrEmpty(sharedSecret))
            {
                throw new ArgumentNullException(nameof(sharedSecret));
            }

            TripleDESCryptoServiceProvider aesAlg = null;

            string dataString;
            try
            {
                // generate the key from the shared secret and the salt
                var key = new Rfc2898DeriveBytes(sharedSecret, _salt);

                // Create a stream to read the encrypted data into
                using (var msEncrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    aesAlg = new TripleDESCryptoServiceProvider();
                    // Matches the encrypt side: the first KeySize/8 bytes from the same secret and
                    // salt.
                    aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
                    // Consumes the length prefix and IV, which leaves the stream at the ciphertext
                    // for the CryptoStream.
                    aesAlg.IV = ReadByteArray(msEncrypt);
                    var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                    using (var csEncrypt = new CryptoStream(msEncrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (var srEncrypt = new StreamReader(csEncrypt))
                        {
                            // A wrong secret or altered data usually fails here with a
                            // CryptographicException from the padding check.
                            dataString = srEncrypt.ReadToEnd();
                        }
                    }
                }
            }
            finally
            {
                aesAlg?.Clear();
            }

            return dataString;
        }

        /// <summary>
        /// Reads a 4-byte length prefix, then that many bytes. A short read counts as malformed;
        /// with a MemoryStream a short read only happens when the data runs out. A negative length
        /// throws OverflowException.
        /// </summary>
        private byte[] ReadByteArray(Stream s)
        {
            var rawLength = new byte[sizeof(int)];
            if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
            {
                throw new SystemException("Stream did not contain properly formatted byte array");
            }

            var buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
            if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                throw new SystemException("Did not read byte array properly");
            }

            return buffer;
        }
    }
}
