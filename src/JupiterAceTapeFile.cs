/*
 * Reads and writes Jupiter Ace TAP files as a run of header and data block pairs, handing block
 * parsing, file creation and output to JupiterAceDictionaryFile. Loading yields one JupiterAceFile
 * per pair in tape order, and saving writes each file's blocks in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZXFileConverter
{
    /// <summary>
    /// A Jupiter Ace TAP file holds any number of header and data block pairs, dictionaries and
    /// bytes alike, each block as in a DIC file.
    /// </summary>
    class JupiterAceTapeFile
    {
        public static List<JupiterAceFile> LoadFile(string filePath)
        {
            FileValidation.CheckFileExtension(filePath, ".TAP");
            FileValidation.CheckFileExists(filePath);
            string fullFilePath = Path.GetFullPath(filePath);

            List<JupiterAceFile> jupiterAceFiles = new List<JupiterAceFile>();
            using (BinaryReader br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read)))
            {
                // Because a pair is read before the position is tested, even an empty file goes to
                // ExtractBlock. The loop stops once the stream is fully consumed.
                do
                {
                    List<byte> headerBlockData = JupiterAceDictionaryFile.ExtractBlock(br, true);
                    List<byte> dataBlockData = JupiterAceDictionaryFile.ExtractBlock(br, false);
                    jupiterAceFiles.Add(JupiterAceDictionaryFile.CreateFile(headerBlockData, dataBlockData, fullFilePath));
                } while (br.BaseStream.Position < br.BaseStream.Length);
            }
            return jupiterAceFiles;
        }

        public static void SaveFile(string filePath, List<ZXFile> jupiterAceFiles)
        {
            FileValidation.CheckFileExtension(filePath, ".TAP");
            // This check runs before the FileStream is opened, so an existing file is not
            // truncated when there is nothing to write.
            if (jupiterAceFiles == null || jupiterAceFiles.Count == 0)
            {
                throw new ApplicationException("No Jupiter Ace files available");
            }

            // FileMode.Create replaces any existing file at this path.
            using (BinaryWriter bw = new BinaryWriter(new FileStream(filePath, FileMode.Create)))
            {
                foreach (ZXFile jupiterAceFile in jupiterAceFiles)
                {
                    JupiterAceDictionaryFile.OutputBlocks(bw, jupiterAceFile);
                }
            }
        }
    }
}
