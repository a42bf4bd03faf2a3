/*
 * Reads and writes a Jupiter Ace file held as one header block followed by one data block. Each
 * block is a 16-bit length followed by that many bytes, the last being an XOR checksum of the
 * others. Loading checks the extension and existence, reads the header and checks its type byte,
 * then reads the data block and refuses any trailing bytes. In memory each block carries an extra
 * leading prefix byte that ExtractBlock adds and OutputBlocks strips again, so indexes into the
 * stored header are shifted by one. The dictionaryFile flag lets the same code serve the
 * bytes-file layout.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZXFileConverter
{
    class JupiterAceDictionaryFile
    {
        public static List<JupiterAceFile> LoadFile(string filePath)
        {
            return LoadFile(filePath, ".DIC", true);
        }

        /// <summary>
        /// Loads a .DIC file, or with dictionaryFile false a .BYT file, which holds a bytes file
        /// in the same layout
        /// </summary>
        internal static List<JupiterAceFile> LoadFile(string filePath, string fileExtension, bool dictionaryFile)
        {
            FileValidation.CheckFileExtension(filePath, fileExtension);
            FileValidation.CheckFileExists(filePath);
            string fullFilePath = Path.GetFullPath(filePath);

            List<JupiterAceFile> jupiterAceFiles = null;
            using (BinaryReader br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read)))
            {
                jupiterAceFiles = new List<JupiterAceFile>();
                // Header block
                List<byte> headerBlockData = ExtractBlock(br, true);

                // This runs right after the header is read, so a file of the wrong kind fails
                // before its data block is read.
                CheckFileType(headerBlockData, dictionaryFile);

                // Data block
                List<byte> dataBlockData = ExtractBlock(br, false);

                jupiterAceFiles.Add(CreateFile(headerBlockData, dataBlockData, fullFilePath));
                
                // The layout holds a single file, so any byte left after the data block is an
                // error rather than a second file.
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new ApplicationException("Unexpected data in file");
                }
            }
            return jupiterAceFiles;
        }

        /// <summary>
        /// Creates the Jupiter Ace file of a header and a data block
        /// </summary>
        internal static JupiterAceFile CreateFile(List<byte> headerBlockData, List<byte> dataBlockData, string fullFilePath)
        {
            JupiterAceFile jupiterAceFile = new JupiterAceFile();
            jupiterAceFile.Header = headerBlockData;
            // This runs once Header is set and before Data is assigned.
            jupiterAceFile.DetermineFileDetails();
            jupiterAceFile.Data = dataBlockData;
            jupiterAceFile.EmbeddedFileNameBytes = ExtractFileName(headerBlockData);
            jupiterAceFile.PCFileName = fullFilePath;
            return jupiterAceFile;
        }

        /// <summary>
        /// Refuses a header whose type is not the one the file holds
        /// </summary>
        internal static void CheckFileType(List<byte> headerBlockData, bool dictionaryFile)
        {
            // Index 1 is the type byte because index 0 is the prefix added by ExtractBlock. A
            // dictionary load needs the dictionary type, and a load with the flag false needs any
            // other type, so a dictionary header is refused there too.
            if ((headerBlockData[1] == JupiterAceFile.DICTIONARY_FILE) != dictionaryFile)
            {
                throw new ApplicationException(dictionaryFile ? "Not a dictionary file" : "Not a bytes file");
            }
        }

        private static List<byte> ExtractFileName(List<byte> blockData)
        {
            // This skips the prefix and type bytes: the ten name bytes sit at indexes 2 to 11 of
            // the stored header.
            return blockData.GetRange(2, 10);
        }

        internal static List<byte> ExtractBlock(BinaryReader br, bool headerBlock)
        {
            List<byte> blockData = null;

            // Decode block
            ushort blockLength = 0;
            byte[] blockBytes = null;
            // Any failure while reading the length or bytes, and a zero length, become the same
            // "corrupt" message. The zero check also keeps blockBytes[blockLength - 1] below from
            // indexing -1.
            try
            {
                blockLength = BinaryReaderHelper.ReadWord(br);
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
            // The last byte of the block is its stored checksum.
            byte orgChecksum = blockBytes[blockLength - 1];
            if (calcChecksum != orgChecksum)
            {
                throw new ApplicationException("Data block is checksum error");
            }

            // Check header block length
            if (headerBlock && blockLength != 26)
            {
                // The length is checked after the checksum, so a damaged header reports a checksum
                // error first. The 26 counts the checksum byte but not the prefix, which gives a
                // stored header of 27 bytes.
                throw new ApplicationException("Incorrect header block length");
            }

            // Save block and prefix header prefix
            try
            {
                blockData = new List<byte>();
                // The prefix marks the block kind in memory only; it is not part of the file and
                // OutputBlocks drops it again.
                byte prefix = headerBlock ? JupiterAceFile.HEADER_BLOCK : JupiterAceFile.DATA_BLOCK;
                blockData.Add(prefix);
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
            // This XORs every byte except the last, which is the stored checksum. For bytes 0x12,
            // 0x34, 0x26 the result is 0x12 ^ 0x34 = 0x26, which matches the final byte.
            for (int pos = 0; pos < (blockData.Length - 1); pos++)
            {
                checksum = (byte)(checksum ^ blockData[pos]);
            }
            return checksum;
        }

        public static void SaveFile(string filePath, ZXFile jupiterAceFile)
        {
            SaveFile(filePath, jupiterAceFile, ".DIC", true);
        }

        /// <summary>
        /// Saves a .DIC file, or with dictionaryFile false a .BYT file
        /// </summary>
        internal static void SaveFile(string filePath, ZXFile jupiterAceFile, string fileExtension, bool dictionaryFile)
        {
            // Validation
            FileValidation.CheckFileExtension(filePath, fileExtension);

            if (jupiterAceFile == null)
            {
                throw new ApplicationException("File data not available");
            }

            // The type is checked before the output stream is opened, so a refused save leaves any
            // existing file at that path untouched.
            CheckFileType(jupiterAceFile.Header, dictionaryFile);

            //Output
            using (FileStream fsOutput = new FileStream(filePath, FileMode.Create))
            {
                // The stream opened with FileMode.Create truncates an existing file, so the output
                // holds only these two blocks.
                using (BinaryWriter bw = new BinaryWriter(fsOutput))
                {
                    OutputBlocks(bw, jupiterAceFile);
                }
            }
        }

        /// <summary>
        /// Writes the header and data blocks of a file without their flag bytes
        /// </summary>
        internal static void OutputBlocks(BinaryWriter bw, ZXFile jupiterAceFile)
        {
            // Header block
            ushort blockLength = (ushort)(jupiterAceFile.Header.Count - 1);
            // The written length excludes the prefix byte. A stored header of 27 bytes is written
            // as length 26 followed by its bytes from index 1 on, and the checksum kept at the end
            // is written as it is, not recomputed.
            bw.Write(blockLength);
            byte[] headerBytes = jupiterAceFile.Header.ToArray();
            byte[] headerBytesWithoutIndicator = new byte[blockLength];
            Array.Copy(headerBytes, 1, headerBytesWithoutIndicator, 0, blockLength);
            bw.Write(headerBytesWithoutIndicator);

            // Data block
            blockLength = (ushort)(jupiterAceFile.Data.Count - 1);
            // The data block is handled the same way: length Count - 1, then every byte after the
            // prefix.
            bw.Write(blockLength);
            byte[] dataBytes = jupiterAceFile.Data.ToArray();
            byte[] dataBytesWithoutIndicator = new byte[blockLength];
            Array.Copy(dataBytes, 1, dataBytesWithoutIndicator, 0, blockLength);
            bw.Write(dataBytesWithoutIndicator);
        }
    }
}
