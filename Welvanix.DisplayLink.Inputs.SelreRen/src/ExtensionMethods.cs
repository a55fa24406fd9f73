/*
 * Extension helpers for uint values and byte lists: bitwise rotations, masking to the low seven
 * bits, and formatting bytes as space-separated hex.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace Welvanix.DisplayLink.Inputs.SelreRen
{
    public static class ExtensionMethods
    {
        #region Bitwise Operations
        public static uint RotateRight(this uint x, int count)
        {
            // Reducing modulo 32 keeps the shift in range; for count 8, 0x12345678 becomes
            // 0x78123456.
            count %= 32;
            return (x >> count) | (x << (32 - count));
        }

        public static uint RotateLeft(this uint x, int count)
        {
            count %= 32;
            return (x << count) | (x >> (32 - count));
        }

        public static byte GetLowest7F(this uint x)
        {
            return (byte)(x & 0x7F);
        }

        public static string ToHexString(this IList<byte> list)
        {
            var sb = new StringBuilder();
            foreach (byte b in list)
            {
                sb.AppendFormat("{0:X2} ", b);
            }
            // Trim drops the trailing space; an empty list yields an empty string.
            return sb.ToString().Trim();
        }

        #endregion Extensions
    }
}
