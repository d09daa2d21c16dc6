/*
 * Converts a two-byte GB2312 code to a char by looking it up in a static table keyed by the code
 * with 0x8080 subtracted and valued with UTF-16 code units.
 */
namespace MyAssistant.GB2312
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    static partial class Gb2312toUnicodeDictinary
    {
        /// <summary>
        /// 键值对总数
        /// </summary>
        public static readonly int Count;
        public static Dictionary<ushort, ushort> gb2312toUnicode;

        public static bool TryGetChar(byte[] b, out char gbchar)
        {
            if (b.Length > 2)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Swaps the caller's array in place, so on little-endian machines ToUInt16 reads b[0]
            // as the high byte; B0 A1 gives 0xB0A1, and subtracting 0x8080 leaves 0x3021.
            var x = b[0]; b[0] = b[1]; b[1] = x;
            ushort gb = (ushort)(BitConverter.ToUInt16(b, 0) - 0x8080);
            ushort unicode;
            if (gb2312toUnicode.TryGetValue(gb, out unicode))
            {
                gbchar = Encoding.Unicode.GetChars(BitConverter.GetBytes(unicode))[0];
                return true;
            }
            gbchar = 'e';
            return false;

        }
    }
}
