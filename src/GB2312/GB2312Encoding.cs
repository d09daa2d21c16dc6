/*
 * Both decoding entry points run the same private Decode over the requested byte range, so a count
 * and a fill of that range come from one routine, while every encoding member throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MyAssistant.GB2312
{
    // GB2312 解码：0x80 以下的字节是 ASCII，两个高位字节查表得到一个汉字；不支持编码
    public class GB2312Encoding : Encoding
    {
        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            // This decodes the whole range just to count it, so calling GetCharCount and then
            // GetChars decodes twice.
            return Decode(bytes, index, count).Count;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            List<char> decoded = Decode(bytes, byteIndex, byteCount);
            decoded.CopyTo(chars, charIndex);
            return decoded.Count;
        }

        public override int GetMaxCharCount(int byteCount)
        {
            // Each byte gives at most one char, since an ASCII byte gives one and a high pair
            // gives one, so byteCount is an upper bound.
            return byteCount;
        }

        public override int GetByteCount(char[] chars, int index, int count)
        {
            throw new NotSupportedException();
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            throw new NotSupportedException();
        }

        public override int GetMaxByteCount(int charCount)
        {
            throw new NotSupportedException();
        }

        private static List<char> Decode(byte[] bytes, int index, int count)
        {
            List<char> chars = new List<char>();
            for (int i = index; i < index + count; i++)
            {
                char c;
                if (bytes[i] < 0x80)
                {
                    c = (char)bytes[i];
                }
                else if (i + 1 == index + count)
                {
                    // A high byte that is the last of the range has no trail byte, so it becomes
                    // '?' instead of reading past count; for example, bytes 41 B0 decode to "A?".
                    c = '?';
                }
                else
                {
                    // TryGetChar 会交换数组中的两个字节，所以每次用新数组
                    Gb2312toUnicodeDictinary.TryGetChar(new byte[] { bytes[i], bytes[++i] }, out c);
                }
                chars.Add(c);
            }
            return chars;
        }
    }
}
