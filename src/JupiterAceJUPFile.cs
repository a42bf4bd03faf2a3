using System;
using System.Collections.Generic;
using System.IO;

namespace ZXFileConverter
{
    /// <summary>
    /// A .JUP file is a sequence of header and data block pairs, each block preceded by its length
    /// word.
    /// </summary>
    class JupiterAceJUPFile
    {
       /// <summary>
       /// Load a file from disk and transform its contents to a Jupiter Ace file object
       /// </summary>
       /// <param name="filePath">Path to the file to load</param>
       /// <returns>Jupiter Ace file containing contents of relevant disk file</returns>
       public static List<JupiterAceFile> LoadFile(string filePath)
       {
            FileValidation.CheckFileExtension(filePath, ".JUP");
            FileValidation.CheckFileExists(filePath);

            string pcFilePath = Path.GetFullPath(filePath);
            List<JupiterAceFile> jupiterAceFiles = null;
            using (FileStream fsInput = File.Open(filePath, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader br = new BinaryReader(fsInput))
                {
                    jupiterAceFiles = new List<JupiterAceFile>();
                    // Read any number of files from a single JUP serial file
                    do
                    {
                        // The header block has 27 bytes.  We need this to 
                        // determine what format the file data is in.
                        List<byte> header = ExtractBlock(br);
                        // Each header block must be exactly 27 bytes, counting its length-prefixed
                        // content.
                        if (header.Count != 27)
                        {
                            throw new ApplicationException("Incorrect header block length");
                        }
                        // The data block is variable (size detailed in the header block
                        // if it is needed).
                        List<byte> data = ExtractBlock(br);

                        // The JupiterAceFile object can handle all of the necessary
                        // analysis automatically based on the whether it is a "dictionary"
                        // or "bytes".  So all we need to do to initialise it is pass
                        // in the header and the data.
                        JupiterAceFile jupiterAceFile = new JupiterAceFile();
                        jupiterAceFile.Header = header;
                        // DetermineFileDetails reads only Header, so it can run before Data is
                        // set.
                        jupiterAceFile.DetermineFileDetails();
                        jupiterAceFile.Data = data;
                        jupiterAceFile.EmbeddedFileNameBytes = JupiterAceJUPFile.ExtractFileName(header);
                        jupiterAceFile.PCFileName = pcFilePath;

                        // Add the new Jupiter Ace file to the list we're 
                        // building up from the JUP input file.  There may
                        // be many Jupiter Ace files in a single JUP file.
                        jupiterAceFiles.Add(jupiterAceFile);
                    } while (br.BaseStream.Position < br.BaseStream.Length);
                }
            }
            return jupiterAceFiles;
        }

        /// <summary>
        /// Extracts the embedded file name from the header block
        /// of a .JUP file
        /// </summary>
        /// <param name="blockData">The header block with the embedded file name</param>
        /// <returns>The embedded file name bytes</returns>
       private static List<byte> ExtractFileName(List<byte> blockData)
        {
            // Name bytes are at offsets 2 to 11 of the header block; a header shorter than 12
            // bytes throws.
            return blockData.GetRange(2, 10);
        }
        /// <summary>
        /// Extract a block from a JUP file.  This is composed of a short word
        /// to indicate the number of bytes in the block, then lots of data bytes,
        /// then a checksum
        /// </summary>
        /// <param name="br">Contains the binary reader for the input file</param>
        /// <returns>Returns the block data for further analysis</returns>
        private static List<byte> ExtractBlock(BinaryReader br)
        {
            List<byte> blockData = null;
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
            byte calcChecksum = CalculateChecksum(blockBytes);
            // The last byte of the block is the stored checksum.
            byte suppChecksum = blockBytes[blockLength - 1];
            if (calcChecksum != suppChecksum)
            {
                throw new ApplicationException("Data block is checksum error");
            }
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
        /// <summary>
        /// Generates a checksum for the data block using simple 
        /// exclusive ORs of each byte
        /// </summary>
        /// <param name="blockData">Contains the data block to get the checksum for</param>
        /// <returns>The checksum to use</returns>
        private static byte CalculateChecksum(byte[] blockData)
        {
            byte cs = 0;
            // The XOR runs from index 1 up to, but not including, the checksum byte, so the first
            // byte is left out. For example, a block of 0xFF 0x01 0x02 0x03 gives a checksum of
            // 0x01 ^ 0x02 = 0x03.
            for (int index = 1; index < blockData.Length - 1; index++)
            {
                cs = (byte)(cs ^ blockData[index]);
            }
            return cs;
        }
        /// <summary>
        /// Save a .JUP file given the required aspects from
        /// existing ZXFile objects
        /// </summary>
        /// <param name="filePath">The path to the .JUP file</param>
        /// <param name="jupiterAceFiles">Contains the files to output</param>
        public static void SaveFile(string filePath, List<ZXFile> jupiterAceFiles)
        {
            FileValidation.CheckFileExtension(filePath, ".JUP");
            if (jupiterAceFiles == null || jupiterAceFiles.Count == 0)
            {
                throw new ApplicationException("No Jupiter Ace files available");
            }
            // Remove existing file
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            foreach (ZXFile jupiterAceFile in jupiterAceFiles)
            {
                OutputBlock(filePath, jupiterAceFile);
            }
        }
        /// <summary>
        /// Output a single block to the JUP file
        /// </summary>
        /// <param name="filePath">The path to the .JUP file</param>
        /// <param name="jupiterAceFile">The ZXFile to output as a block</param>
        private static void OutputBlock(string filePath, ZXFile jupiterAceFile)
        {
            // Each block is appended to the file SaveFile has emptied.
            using (FileStream fsOutput = new FileStream(filePath, FileMode.Append))
            {
                using (BinaryWriter bw = new BinaryWriter(fsOutput))
                {
                    ushort headerLength = (ushort)jupiterAceFile.Header.Count;
                    bw.Write(headerLength);
                    bw.Write(jupiterAceFile.Header.ToArray());
                    // The length words are cast to ushort, so counts above 65535 wrap. The
                    // checksum bytes are written as they are already stored in Header and Data.
                    ushort dataLength = (ushort)jupiterAceFile.Data.Count;
                    bw.Write(dataLength);
                    bw.Write(jupiterAceFile.Data.ToArray());
                }
            }
        }

    }
}
