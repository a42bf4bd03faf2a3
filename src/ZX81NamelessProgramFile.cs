using System;
using System.Collections.Generic;
using System.IO;

namespace ZXFileConverter
{
    /// <summary>
    /// Loads and saves ZX81 program files (.P, .81), which carry no file name of their own, so the
    /// name is taken from the PC file name.
    /// </summary>
    class ZX81NamelessProgramFile
    {
        public static ZX81File LoadFile(string filePath)
        {
            FileValidation.CheckFileExtension(filePath, ".P", ".81");
            FileValidation.CheckFileExists(filePath);

            ZX81File zx81File = null;
            using (BinaryReader br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read)))
            {
                // The image is read as the one after the name in a .P81 file
                List<byte> programBytes = ZX81NamedProgramFile.ExtractProgram(br);
                zx81File = new ZX81File();
                zx81File.Data = programBytes;
                zx81File.DetermineFileDetails();
                zx81File.PCFileName = Path.GetFullPath(filePath);
                zx81File.EmbeddedFileNameBytes = ZX81Info.ToZX81Bytes(Path.GetFileNameWithoutExtension(filePath));
                zx81File.NumberOfSurplusBytes = (int)(br.BaseStream.Length - br.BaseStream.Position);
            }
            return zx81File;
        }

        public static void SaveFile(string filePath, ZXFile zx81File)
        {
            FileValidation.CheckFileExtension(filePath, ".P", ".81");
            if (zx81File.Data == null)
            {
                throw new ApplicationException("File data not available");
            }

            // Only Data is written; the name is not saved in this format
            using (FileStream output = new FileStream(filePath, FileMode.Create))
            {
                using (BinaryWriter bw = new BinaryWriter(output))
                {
                    bw.Write(zx81File.Data.ToArray());
                }
            }
        }
    }
}
