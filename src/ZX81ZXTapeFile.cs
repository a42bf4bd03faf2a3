using System;
using System.Collections.Generic;
using System.IO;

namespace ZXFileConverter
{
    /// <summary>
    /// Reads and writes ZX81 programs in the TZX tape format: one generalized data block (0x19) a
    /// program, holding the name (last character with bit 7 set) and then the image, as a ZX81
    /// saves it. The block code is ZX80ZXTapeFile's.
    /// </summary>
    class ZX81ZXTapeFile
    {
        public static List<ZX81File> LoadFile(string filePath)
        {
            FileValidation.CheckFileExtension(filePath, ".TZX");
            FileValidation.CheckFileExists(filePath);

            List<ZX81File> zx81Files = new List<ZX81File>();
            using (BinaryReader br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read)))
            {
                ZX80ZXTapeFile.ValidateHeader(br);
                while (ZX80ZXTapeFile.NextBlock(br, ZX80ZXTapeFile.GENERALIZED_DATA_BLOCK))
                {
                    // The block holds what a .P81 file holds: the name, then the image
                    List<byte> block = ZX80ZXTapeFile.ExtractGeneralizedDataBlock(br);
                    using (BinaryReader blockReader = new BinaryReader(new MemoryStream(block.ToArray())))
                    {
                        ZX81File zx81File = new ZX81File();
                        zx81File.EmbeddedFileNameBytes = ZX81NamedProgramFile.ExtractFileName(blockReader);
                        zx81File.Data = ZX81NamedProgramFile.ExtractProgram(blockReader);
                        zx81File.DetermineFileDetails();
                        zx81File.PCFileName = Path.GetFullPath(filePath);
                        zx81File.NumberOfSurplusBytes = (int)(blockReader.BaseStream.Length - blockReader.BaseStream.Position);
                        zx81Files.Add(zx81File);
                    }
                }
            }
            return zx81Files;
        }

        public static void SaveFile(string filePath, List<ZXFile> zx81Files)
        {
            FileValidation.CheckFileExtension(filePath, ".TZX");
            if (zx81Files == null || zx81Files.Count == 0)
            {
                throw new ApplicationException("No ZX81 files available");
            }

            using (BinaryWriter bw = new BinaryWriter(new FileStream(filePath, FileMode.Create)))
            {
                ZX80ZXTapeFile.OutputHeader(bw);
                foreach (ZXFile zx81File in zx81Files)
                {
                    // ZX81 file names have the high bit set for the last byte
                    List<byte> block = new List<byte>(zx81File.EmbeddedFileNameBytes);
                    block[block.Count - 1] = (byte)(block[block.Count - 1] | 0x80);
                    block.AddRange(zx81File.Data);
                    ZX80ZXTapeFile.OutputGeneralizedDataBlock(bw, block);
                }
            }
        }
    }
}
