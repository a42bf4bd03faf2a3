/*
 * Reads a .TZX by turning each standard speed data block back into a .TAP block (a length word,
 * then the bytes) in a memory stream. That stream goes to ZXSpectrumTapeFile.ReadFiles, so the
 * files are paired and checked as for a .TAP, and FormatTests expects a changed data byte to be
 * refused with a checksum error. Writing puts the TZX header first, then each file's Header list
 * and Data list as two blocks. The header check, the block scan and the constants are the ones
 * ZX80ZXTapeFile uses.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZXFileConverter
{
    /// <summary>
    /// Reads and writes ZX Spectrum files in the TZX tape format: each file is two standard speed
    /// data blocks (0x10), header then data, whose bytes after the pause word are those of a .TAP
    /// block.
    /// </summary>
    class ZXSpectrumZXTapeFile
    {
        public static List<ZXSpectrumFile> LoadFile(string filePath)
        {
            // The extension is checked before the file's existence.
            FileValidation.CheckFileExtension(filePath, ".TZX");
            FileValidation.CheckFileExists(filePath);

            // The .TAP blocks are gathered and read as ZXSpectrumTapeFile reads a .TAP file
            MemoryStream tapeBlocks = new MemoryStream();
            using (BinaryReader br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read)))
            {
                ZX80ZXTapeFile.ValidateHeader(br);
                while (ZX80ZXTapeFile.NextBlock(br, ZX80ZXTapeFile.STANDARD_SPEED_DATA_BLOCK))
                {
                    try
                    {
                        // The pause word is read and dropped. The word that follows is the block
                        // length that a .TAP block starts with.
                        BinaryReaderHelper.ReadWord(br); // Pause
                        ushort blockLength = BinaryReaderHelper.ReadWord(br);
                        // ReadBytes returns a shorter array at the end of the file instead of
                        // throwing, so only the word reads raise EndOfStreamException here.
                        byte[] blockBytes = br.ReadBytes(blockLength);
                        // BitConverter writes the low byte first on little-endian hosts, which
                        // matches the .TAP length word.
                        tapeBlocks.Write(BitConverter.GetBytes(blockLength), 0, 2);
                        tapeBlocks.Write(blockBytes, 0, blockBytes.Length);
                    }
                    catch (EndOfStreamException)
                    {
                        throw new ApplicationException("Data block is corrupt");
                    }
                }
            }
            // The stream is rewound so that ReadFiles starts at the first gathered block.
            tapeBlocks.Position = 0;
            using (BinaryReader br = new BinaryReader(tapeBlocks))
            {
                // The full path of the .TZX is passed on for the files it yields.
                return ZXSpectrumTapeFile.ReadFiles(br, Path.GetFullPath(filePath));
            }
        }

        public static void SaveFile(string filePath, List<ZXFile> zxSpectrumFiles)
        {
            FileValidation.CheckFileExtension(filePath, ".TZX");
            // Null and empty lists are refused before the output file is created, so no file is
            // left behind.
            if (zxSpectrumFiles == null || zxSpectrumFiles.Count == 0)
            {
                throw new ApplicationException("No ZX Spectrum files available");
            }

            using (BinaryWriter bw = new BinaryWriter(new FileStream(filePath, FileMode.Create)))
            {
                ZX80ZXTapeFile.OutputHeader(bw);
                foreach (ZXFile zxSpectrumFile in zxSpectrumFiles)
                {
                    // For each file the header block comes before the data block, the order in
                    // which LoadFile's .TAP reading pairs them.
                    OutputBlock(bw, zxSpectrumFile.Header);
                    OutputBlock(bw, zxSpectrumFile.Data);
                }
            }
        }

        private static void OutputBlock(BinaryWriter bw, List<byte> blockData)
        {
            bw.Write(ZX80ZXTapeFile.STANDARD_SPEED_DATA_BLOCK);
            bw.Write((ushort)ZX80ZXTapeFile.PAUSE);
            bw.Write((ushort)blockData.Count);
            bw.Write(blockData.ToArray());
        }
    }
}
