/*
 * Reads and writes the .T81 tape layout for ZX80 programs. It is a four-byte signature followed by
 * blocks, each made of a 32-byte name field, a 16-byte length field holding the length as ASCII
 * decimal digits padded with zero bytes, and that many program bytes. A block named "<Silence>" is
 * a pause marker that carries no program bytes and is skipped on load, while program blocks must
 * have an empty name. Saving writes the signature with FileMode.Create, then appends each program,
 * with a silence block between consecutive programs. Each loaded program is named after the PC
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZXFileConverter
{
    class ZX80TapeFile
    {
        public static List<ZX80File> LoadFile(string filePath)
        {
            FileValidation.CheckFileExtension(filePath, ".T81");
            FileValidation.CheckFileExists(filePath);

            List<ZX80File> zx80Files = null;
            using (BinaryReader br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read)))
            {
                ValidateHeaderBlock(br);

                zx80Files = new List<ZX80File>();
                // Blocks are read until the stream is exhausted; ReadBlock returns null for
                // silence blocks, which are left out of the list.
                while (br.BaseStream.Position < br.BaseStream.Length)
                {
                    ZX80File zx80File = ReadBlock(br, filePath);
                    if (zx80File != null)
                    {
                        zx80Files.Add(zx80File);
                    }
                }
            }

            return zx80Files;
        }

        private static ZX80File ReadBlock(BinaryReader br, string filePath)
        {
            ZX80File zx80File = null;
            byte[] nameBytes = br.ReadBytes(32);
            byte[] lengthBytes = br.ReadBytes(16);

            StringBuilder sb = new StringBuilder();
            // The loop stops at the first zero byte, so the name is the text before any padding,
            // and an all-zero field gives an empty string.
            for (int chPos = 0; chPos < 32 && nameBytes[chPos] != 0x00; ++chPos)
            {
                sb.Append((char)nameBytes[chPos]); 
            }

            // Check for silence and ignore
            if (!sb.ToString().Equals("<Silence>"))
            {
                // Any block other than silence must have an empty name, because program blocks
                // store no name in this layout.
                if (nameBytes[0] != 0x00)
                {
                    throw new ApplicationException("Corrupt file - File name specified");
                }

                sb = new StringBuilder();
                for (int chPos = 0; chPos < 16 && lengthBytes[chPos] != 0x00; ++chPos)
                {
                    sb.Append((char)lengthBytes[chPos]);
                }

                // The length is parsed from its digits: bytes '1','2','0','0' followed by zeros
                // give 1200 program bytes to read next.
                int programBlockLength = Convert.ToInt32(sb.ToString());
                byte[] programBytes = br.ReadBytes(programBlockLength);

                // Create ZX80 file
                zx80File = new ZX80File();
                zx80File.PCFileName = Path.GetFullPath(filePath);
                // Every program on the tape gets the PC file's base name, since the block itself
                // stores none.
                zx80File.EmbeddedFileNameBytes = ZX80Info.ToZX80Bytes(Path.GetFileNameWithoutExtension(filePath));
                zx80File.Data = new List<byte>();
                zx80File.Data.AddRange(programBytes);
                // This runs once Data holds the program bytes.
                zx80File.DetermineFileDetails();
            }

            return zx80File;
        }

        private static void ValidateHeaderBlock(BinaryReader br)
        {
            byte[] expectedBytes = { 0x45, 0x4F, 0x38, 0x31 }; // EO81
            BinaryReaderHelper.ValidateBytes(br, expectedBytes);
        }

        public static void SaveFile(string filePath, List<ZXFile> zx80Files)
        {
            // Validation
            FileValidation.CheckFileExtension(filePath, ".T81");

            // A null or empty list is refused before the output file is created, so nothing is
            // written.
            if (zx80Files == null || zx80Files.Count == 0)
            {
                throw new ApplicationException("No ZX80 files available");
            }

            // Output
            OutputHeaderBlock(filePath);
            // The header step creates or truncates the file, and every later step reopens it in
            // append mode, so the header must be written first.
            for (int zx80FileIndex = 0; zx80FileIndex < zx80Files.Count; zx80FileIndex++)
            {
                OutputProgramBlock(filePath, zx80Files[zx80FileIndex]);
                // Silence goes only between programs: three programs give program, silence,
                // program, silence, program.
                if (zx80FileIndex != (zx80Files.Count - 1))
                {
                    OutputSilenceBlock(filePath);
                }
            }
        }

        private static void OutputHeaderBlock(string filePath)
        {
            using (FileStream fsOutput = new FileStream(filePath, FileMode.Create))
            {
                using (BinaryWriter bw = new BinaryWriter(fsOutput))
                {
                    bw.Write((byte)0x45); // E
                    bw.Write((byte)0x4F); // O
                    bw.Write((byte)0x38); // 8
                    bw.Write((byte)0x31); // 1
                }
            }
        }

        private static void OutputProgramBlock(string filePath, ZXFile zx80File)
        {
            using (FileStream fsOutput = new FileStream(filePath, FileMode.Append))
            {
                using (BinaryWriter bw = new BinaryWriter(fsOutput))
                {
                    // The name field is left all zero, matching the empty name the loader requires
                    // of program blocks.
                    byte[] nameBytes = new byte[32];
                    byte[] lengthBytes = new byte[16];

                    int programLength = zx80File.Data.Count;
                    string programLengthStr = programLength.ToString();
                    int pos = 0;
                    // The length is written as ASCII digits from the start of the 16-byte field,
                    // so 845 becomes '8','4','5' followed by thirteen zero bytes.
                    foreach (char ch in programLengthStr)
                    {
                        lengthBytes[pos] = (byte)ch;
                        pos++;
                    }
                    bw.Write(nameBytes);
                    bw.Write(lengthBytes);
                    bw.Write(zx80File.Data.ToArray());
                }
            }
        }

        private static void OutputSilenceBlock(string filePath)
        {
            using (FileStream fsOutput = new FileStream(filePath, FileMode.Append))
            {
                using (BinaryWriter bw = new BinaryWriter(fsOutput))
                {
                    byte[] nameBytes = new byte[32];
                    byte[] lengthBytes = new byte[16];

                    // Silence is 5000ms
                    string silenceName = "<Silence>";
                    string silenceLength = "5000";

                    // The name and length go as text into zero-padded fields, the form ReadBlock
                    // compares against. No payload follows, and the loader reads nothing more for
                    // silence.
                    for (int pos = 0; pos < silenceName.Length; pos++)
                    {
                        nameBytes[pos] = (byte)silenceName[pos];
                    }

                    for (int pos = 0; pos < silenceLength.Length; pos++)
                    {
                        lengthBytes[pos] = (byte)silenceLength[pos];
                    }
                    bw.Write(nameBytes);
                    bw.Write(lengthBytes);
                }
            }
        }
    }
}
