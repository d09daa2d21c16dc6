/*
 * Maps each Chinese character of a string to the lowercase first letter of its pinyin: the
 * character is turned back into its GB2312 code through an inverted copy of the decoding table,
 * and that code's place among the sorted start codes picks the letter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MyAssistant.GB2312;

namespace MyAssistant.Helper
{
    /// <summary>
    /// 汉字拼音首字母：一级汉字在 GB2312 中按拼音排序，由编码所在的区间得到首字母
    /// </summary>
    public static class FirstLetterHelper
    {
        // 每个首字母的第一个一级汉字的编码，最后一项是一级汉字的末尾
        private static readonly int[] letterStarts = { 0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8, 0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA };
        /// <summary>
        /// There are 23 letters for 24 starts because the last start only closes the range, and i,
        /// u and v are left out because no pinyin syllable begins with them.
        /// </summary>
        private const string letters = "abcdefghjklmnopqrstwxyz";
        /// <summary>
        /// This is built at type initialization from the decoding table, and ToDictionary throws
        /// ArgumentException if two codes share one Unicode value.
        /// </summary>
        private static readonly Dictionary<ushort, ushort> unicodeToGb2312 = Gb2312toUnicodeDictinary.gb2312toUnicode.ToDictionary(p => p.Value, p => p.Key);

        // 每个汉字换成其拼音的首字母（小写），其他字符不变，如 张三 得到 zs
        public static string GetCharSpellCode(string text)
        {
            StringBuilder code = new StringBuilder();
            foreach (char c in text)
            {
                code.Append(GetFirstLetter(c));
            }
            return code.ToString();
        }

        private static char GetFirstLetter(char c)
        {
            ushort gb;
            if (!unicodeToGb2312.TryGetValue(c, out gb))
            {
                return c;
            }
            // Adding 0x8080 restores the full code; for example, stored 0x3045 becomes 0xB0C5, the
            // last start not above it is index 1, giving b, while codes from 0xD7FA up give index
            // 23 and codes below 0xB0A1 give -1, and both keep the character.
            int i = Array.FindLastIndex(letterStarts, start => start <= gb + 0x8080);
            return i >= 0 && i < letters.Length ? letters[i] : c;
        }
    }
}
