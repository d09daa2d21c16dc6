/*
 * Fills the partial class's lookup table once, before its first use, by reading the embedded
 * resource in the same row and cell order it was written, and then records how many entries it
 * holds.
 */
namespace MyAssistant.GB2312
{
    using System.Collections.Generic;
    using System.IO;

    static partial class Gb2312toUnicodeDictinary
    {
        // Gb2312toUnicode.bin: made once with Python's gb2312 codec, the Unicode code of each code A1A1-F7FE in order, 2 bytes little-endian, 0 if undefined.
        static Gb2312toUnicodeDictinary()
        {
            gb2312toUnicode = new Dictionary<ushort, ushort>();
            using (BinaryReader reader = new BinaryReader(typeof(Gb2312toUnicodeDictinary).Assembly.GetManifestResourceStream("MyAssistant.GB2312.Gb2312toUnicode.bin")))
            {
                // These are 87 rows of 94 cells, so the resource must hold 8178 values or
                // ReadUInt16 throws EndOfStreamException.
                for (int row = 0x21; row <= 0x77; row++)
                {
                    for (int cell = 0x21; cell <= 0x7E; cell++)
                    {
                        ushort unicode = reader.ReadUInt16();
                        if (unicode != 0)
                        {
                            // Keys leave out the high bits, so code B0A1 is stored under 0x3021
                            // and callers must subtract 0x8080 from a two-byte code.
                            gb2312toUnicode[(ushort)(row << 8 | cell)] = unicode;
                        }
                    }
                }
            }
            Count = gb2312toUnicode.Count;
        }
    }
}
