using System;
using System.Collections.Generic;
using System.Text;

namespace MyAssistant.GB2312
{
    /// <summary>
    /// GB2312 decoding: a byte under 0x80 is ASCII, a pair of high bytes is one character from the
    /// GB2312 table. Only decoding is supported.
    /// </summary>
    public class GB2312Encoding : Encoding
    {
        public override int GetCharCount(byte[] bytes, int index, int count)
        {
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
                    // A lone high byte at the end is not a whole character.
                    c = '?';
                }
                else
                {
                    // TryGetChar swaps the array it is given, so each pair gets a new one.
                    Gb2312toUnicodeDictinary.TryGetChar(new byte[] { bytes[i], bytes[++i] }, out c);
                }
                chars.Add(c);
            }
            return chars;
        }
    }
}
