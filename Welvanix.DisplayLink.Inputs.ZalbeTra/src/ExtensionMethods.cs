namespace Welvanix.DisplayLink.Inputs.ZalbeTra {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    internal static class ExtensionMethods {
        public static uint RotateRight(this uint x, int count) {
            count %= 32;
            return (x >> count) | (x << (32 - count));
        }

        public static uint RotateLeft(this uint x, int count) {
            count %= 32;
            return (x << count) | (x >> (32 - count));
        }

        public static byte GetLowest7F(this uint x) {
            return (byte)(x & 0x7F);
        }

        /// <summary>
        /// The bytes from start on as single-byte characters. Throws when the list is too short.
        /// </summary>
        public static string SubString(this IList<byte> list, int start, int length) {
            return new string(Range(list, start, length).Select(b => (char)b).ToArray());
        }

        /// <summary>
        /// The bytes from start on read as UTF-8. Throws when the list is too short.
        /// </summary>
        public static string SubStringUTF8(this IList<byte> list, int start, int length) {
            return Encoding.UTF8.GetString(Range(list, start, length));
        }

        private static byte[] Range(IList<byte> list, int start, int length) {
            if (start < 0 || length < 0 || start + length > list.Count) {
                throw new ArgumentOutOfRangeException(nameof(length));
            }

            return list.Skip(start).Take(length).ToArray();
        }
    }
}
