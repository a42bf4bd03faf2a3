/*
 * Reads and writes Spectrum .TAP files as a run of header and data block pairs. Each block is a
 * 16-bit length followed by that many bytes, whose last byte is an XOR checksum of the others.
 * ReadFiles takes a reader already positioned at the first block, so it does not depend on the
 * file having been opened here. Blocks are kept in memory as read, including their first byte and
 * checksum, and written back with their own count as length, so a load followed by a save
 * reproduces the blocks. Saving deletes any existing file, then appends one pair per file in list
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZXFileConverter
{
    class ZXSpectrumTapeFile
    {
        public static List<ZXSpectrumFile> LoadFile(string filePath)
        {
            FileValidation.CheckFileExtension(filePath, ".TAP");
            FileValidation.CheckFileExists(filePath);
            string fullFilePath = Path.GetFullPath(filePath);

            using (BinaryReader br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read)))
            {
                return ReadFiles(br, fullFilePath);
            }
        }

        /// <summary>
        /// Reads the header and data block pairs of a .TAP file, or of the blocks of a .TZX file
        /// </summary>
        internal static List<ZXSpectrumFile> ReadFiles(BinaryReader br, string fullFilePath)
        {
            List<ZXSpectrumFile> zxSpectrumFiles = new List<ZXSpectrumFile>();
            // The loop body runs before the end test, so even an empty stream goes through one
            // ExtractBlock call and fails there instead of returning an empty list.
            do
            {
                // Header block
                List<byte> headerBlockData = ExtractBlock(br);
                // The 19 bytes include the checksum byte; a first block of any other size means
                // the pairing is off, so loading stops.
                if (headerBlockData.Count != 19)
                {
                    throw new ApplicationException("Incorrect header block length");
                }

                // Data block
                List<byte> dataBlockData = ExtractBlock(br);

                // Save ZX Spectrum file
                ZXSpectrumFile zxSpectrumFile = new ZXSpectrumFile();
                zxSpectrumFile.Header = headerBlockData;
                // This runs once Header is set and before Data is assigned.
                zxSpectrumFile.DetermineFileDetails();
                zxSpectrumFile.Data = dataBlockData;
                zxSpectrumFile.EmbeddedFileNameBytes = ExtractFileName(headerBlockData);
                zxSpectrumFile.PCFileName = fullFilePath;

                zxSpectrumFiles.Add(zxSpectrumFile);
            } while (br.BaseStream.Position < br.BaseStream.Length);

            return zxSpectrumFiles;
        }

        private static List<byte> ExtractFileName(List<byte> blockData)
        {
            // The ten name bytes follow two leading bytes, at indexes 2 to 11 of the header as
            // read.
            return blockData.GetRange(2, 10);
        }

        private static List<byte> ExtractBlock(BinaryReader br)
        {
            List<byte> blockData = null;

            // Decode block
            ushort blockLength = 0;
            byte[] blockBytes = null;
            try
            {
                blockLength = BinaryReaderHelper.ReadWord(br);
                // A short block throws at end of stream; an empty one has no checksum byte.
                blockBytes = BinaryReaderHelper.ReadBytes(br, blockLength);
                if (blockLength == 0)
                {
                    throw new ApplicationException("Data block is corrupt");
                }
            }
            catch
            {
                throw new ApplicationException("Data block is corrupt");
            }

            // Check checksum
            byte calcChecksum = CalculateChecksum(blockBytes);
            // The final byte holds the stored checksum; the zero-length check above keeps this
            // index at least 0.
            byte orgChecksum = blockBytes[blockLength - 1];
            if (calcChecksum != orgChecksum)
            {
                throw new ApplicationException("Data block is checksum error");
            }

            // Save block
            try
            {
                blockData = new List<byte>();
                blockData.AddRange(blockBytes);
            }
            catch
            {
                throw new ApplicationException("Data block is corrupt");
            }

            return blockData;
        }

        private static byte CalculateChecksum(byte[] blockData)
        {
            byte checksum = 0;
            // Every byte except the last is XORed: for bytes 0xFF, 0x03, 0xFC the result 0xFF ^
            // 0x03 = 0xFC matches the last byte.
            for (int pos = 0; pos < (blockData.Length - 1); pos++)
            {
                checksum = (byte)(checksum ^ blockData[pos]);
            }
            return checksum;
        }

        public static void SaveFile(string filePath, List<ZXFile> zxSpectrumFiles)
        {
            // Validation
            FileValidation.CheckFileExtension(filePath, ".TAP");

            // The list is checked before the old file is deleted, so a refused save leaves that
            // file in place.
            if (zxSpectrumFiles == null || zxSpectrumFiles.Count == 0)
            {
                throw new ApplicationException("No ZX Spectrum files available");
            }

            // Remove existing file
            if (File.Exists(filePath))
            {
                // OutputBlock appends, so without this delete the new blocks would follow the old
                // file's content.
                File.Delete(filePath);
            }

            // Output
            foreach (ZXFile zxSpectrumFile in zxSpectrumFiles)
            {
                OutputBlock(filePath, zxSpectrumFile);
            }
        }

        private static void OutputBlock(string filePath, ZXFile zxSpectrumFile)
        {
            using (FileStream fsOutput = new FileStream(filePath, FileMode.Append))
            {
                using (BinaryWriter bw = new BinaryWriter(fsOutput))
                {
                    // Header block
                    ushort blockLength = (ushort)(zxSpectrumFile.Header.Count);
                    // The length is the stored block's byte count, which already includes its
                    // checksum, so nothing is recomputed: a 19-byte header is written as length 19
                    // followed by its 19 bytes.
                    bw.Write(blockLength);
                    bw.Write(zxSpectrumFile.Header.ToArray());

                    // Data block
                    blockLength = (ushort)(zxSpectrumFile.Data.Count);
                    // The data block follows its header directly, giving the header-then-data
                    // pairs ReadFiles expects.
                    bw.Write(blockLength);
                    bw.Write(zxSpectrumFile.Data.ToArray());
                }
            }
        }
    }
}
