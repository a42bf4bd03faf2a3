/*
 * Loads and saves a nameless ZX80 program file. LoadFile reads a fixed run of system bytes and
 * then the program bytes up to the E_LINE address into a ZX80File. SaveFile writes that Data back
 * unchanged. Because the file holds no name, the embedded name is taken from the PC file name
 * without its extension.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZXFileConverter
{
    class ZX80NamelessProgramFile
    {
        public static ZX80File LoadFile(string filePath)
        {
            FileValidation.CheckFileExtension(filePath, ".O", ".80");
            FileValidation.CheckFileExists(filePath);

            ZX80File zx80File = null;
            using (BinaryReader br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read)))
            {
                List<byte> programBytes = ExtractProgram(br);
                zx80File = new ZX80File();
                zx80File.Data = programBytes;
                // DetermineFileDetails reads Data, so it must run after Data is set.
                zx80File.DetermineFileDetails();
                zx80File.PCFileName = Path.GetFullPath(filePath);
				zx80File.EmbeddedFileNameBytes = ZX80Info.ToZX80Bytes(Path.GetFileNameWithoutExtension(filePath));
                // Any bytes after the program are not loaded, but they are counted so the caller
                // can report them.
                zx80File.NumberOfSurplusBytes = (int)(br.BaseStream.Length - br.BaseStream.Position);
            }
            return zx80File;
        }

        private static List<byte> ExtractProgram(BinaryReader br)
        {
            long remaining = br.BaseStream.Length - br.BaseStream.Position;
            if (remaining > 49143)
            {
                throw new ApplicationException("Program file is larger than 48KB (Size=" + remaining + ")");
            }

            List<byte> programBytes = new List<byte>();

            // First read ZX80 system bytes
            byte[] systemBytes = null;
            try
            {
                // If the file is shorter than these 12 bytes, the read fails and is reported as
                // too short.
                systemBytes = BinaryReaderHelper.ReadBytes(br, 12);
                programBytes.AddRange(systemBytes);
            }
            catch
            {
                throw new ApplicationException("Program file is too short");
            }

            // Now read proper ZX80 program bytes
            // These bytes go from byte 0 to the address specified in E_LINE
            ushort programMemorySize = (ushort)(programBytes[10] + (programBytes[11] << 8));
            // The length comes from the little-endian word at bytes 10-11. For example, a word of
            // 16500 gives 16500 - 16396 = 104 further bytes, which makes 116 bytes in all with the
            // system bytes.
            int programSize = programMemorySize - 16396;
            try
            {
                byte[] program = BinaryReaderHelper.ReadBytes(br, programSize);
                programBytes.AddRange(program);
            }
            catch
            {
                throw new ApplicationException("Program file is corrupt");
            }

            return programBytes;
        }

        public static void SaveFile(string filePath, ZXFile zx80File)
        {
            FileValidation.CheckFileExtension(filePath, ".O", ".80");
            if (zx80File.Data == null)
            {
                throw new ApplicationException("File data not available");
            }

            // Only Data is written, so no name is stored; loading never reads one anyway.
            using (FileStream output = new FileStream(filePath, FileMode.Create))   // Always overwrite
            {
                using (BinaryWriter bw = new BinaryWriter(output))
                {
                    bw.Write(zx80File.Data.ToArray());
                }
            }
        }
    }
}
