/*
 * Loads and saves a ZX81 program file whose embedded name comes before the program. LoadFile reads
 * the name first, then a fixed run of system bytes and the program bytes up to E_LINE. This leaves
 * the reader just after the program, so the leftover bytes can be counted. SaveFile writes the
 * name and then Data in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZXFileConverter
{
    class ZX81NamedProgramFile
    {
        public static ZX81File LoadFile(string filePath)
        {
            FileValidation.CheckFileExtension(filePath, ".P81");
            FileValidation.CheckFileExists(filePath);
            ZX81File zx81File = null;
            using (FileStream fsInput = File.Open(filePath, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader br = new BinaryReader(fsInput))
                {
                    // The name must be read first. ExtractProgram starts at the reader's current
                    // position, and reading the name's last byte leaves that position at the
                    // system bytes.
                    List<byte> fileName = ExtractFileName(br);
                    List<byte> programBytes = ExtractProgram(br);
                    zx81File = new ZX81File();
                    zx81File.Data = programBytes;
                    zx81File.DetermineFileDetails();
                    zx81File.PCFileName = Path.GetFullPath(filePath);
                    zx81File.EmbeddedFileNameBytes = fileName;
                    zx81File.NumberOfSurplusBytes = (int)(br.BaseStream.Length - br.BaseStream.Position);
                }
            }
            return zx81File;
        }

        internal static List<byte> ExtractProgram(BinaryReader br)
        {
            long remaining = br.BaseStream.Length - br.BaseStream.Position;
            // The size cap counts everything left after the name, surplus bytes included.
            if (remaining > 49143)
            {
                throw new ApplicationException("Program file is larger than 48KB (Size=" + remaining + ")");
            }

            List<byte> programBytes = new List<byte>();

            // First read ZX81 system bytes
            byte[] systemBytes = null;
            try
            {
                systemBytes = BinaryReaderHelper.ReadBytes(br, 13);
                programBytes.AddRange(systemBytes);
            }
            catch
            {
                throw new ApplicationException("Program file is too short");
            }

            // Now read proper ZX81 program bytes
            // These bytes go from byte 0 to the address specified in E_LINE
            ushort programMemorySize = (ushort)(programBytes[11] + (programBytes[12] << 8));
            // Here E_LINE is the little-endian word at bytes 11-12 of the 13 system bytes. For
            // example, 16500 - 16406 = 94 further bytes, which makes 107 bytes in all.
            int programSize = programMemorySize - 16406;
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

        internal static List<byte> ExtractFileName(BinaryReader br)
        {
            bool eof = false;
            List<byte> fileName = new List<byte>();
            while (!eof)
            {
                try
                {
                    byte bb = br.ReadByte();
                    // Bytes are read until one has its high bit set. That bit marks the last
                    // character and is cleared before the byte is stored, so 0x26 0xA7 gives the
                    // name 0x26 0x27.
                    eof = ((bb & 0x80) == 0x80);
                    bb = (byte)(bb & 0x7f);
                    fileName.Add(bb);
                }
                catch
                {
                    // If the stream ends before a marked byte is found, ReadByte throws, and that
                    // becomes this message.
                    throw new ApplicationException("Embedded file name not found");
                }
            }

            return fileName;
        }

        public static void SaveFile(string filePath, ZXFile zx81File)
        {
            FileValidation.CheckFileExtension(filePath, ".P81");
            if (zx81File.EmbeddedFileNameBytes == null)
            {
                throw new ApplicationException("File name not available");
            }
            if (zx81File.Data == null)
            {
                throw new ApplicationException("File data not available");
            }
            using (FileStream fsOutput = new FileStream(filePath, FileMode.Create))
            {
                using (BinaryWriter bw = new BinaryWriter(fsOutput))
                {
                    // ZX81 file names have the high bit set for the last byte
                    List<byte> fileNameBytes = new List<byte>();
                    // Copying the name keeps the high bit out of the file object's own name bytes.
                    fileNameBytes.AddRange(zx81File.EmbeddedFileNameBytes);
                    int ix = fileNameBytes.Count - 1;
                    // Setting the high bit on the last byte restores the end marker that
                    // ExtractFileName looks for. A byte that already has the bit set stays the
                    // same.
                    fileNameBytes[ix] = (byte)(fileNameBytes[ix] | 0x80);

                    bw.Write(fileNameBytes.ToArray());
                    bw.Write(zx81File.Data.ToArray());
                }
            }
        }
    }
}
