/*
 * Reads and writes a tape file made of a fixed four-byte signature followed by blocks. Each block
 * has a 32-byte zero-padded name field, a 16-byte zero-padded decimal length field and that many
 * payload bytes. LoadFile checks the signature, then reads blocks until the stream ends, turning
 * every block except silence blocks into a ZX81File. SaveFile writes the signature into a new
 * file, then appends each program block, with a payload-less silence block between consecutive
 * programs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZXFileConverter
{
    class ZX81TapeFile
    {
        public static List<ZX81File> LoadFile(string filePath)
        {
            FileValidation.CheckFileExtension(filePath, ".T81");
            FileValidation.CheckFileExists(filePath);
            List<ZX81File> zx81Files = null;
            using (FileStream fsInput = File.Open(filePath, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader br = new BinaryReader(fsInput))
                {
                    // The signature is checked before any block is read, so blocks start straight
                    // after its four bytes.
                    ValidateHeaderBlock(br);
                    zx81Files = new List<ZX81File>();
                    while (br.BaseStream.Position < br.BaseStream.Length)
                    {
                        ZX81File zxfile = ReadBlock(br, filePath);
                        // ReadBlock returns null for a silence block, which is dropped here.
                        if (zxfile != null)
                        {
                            zx81Files.Add(zxfile);
                        }
                    }
                }
            }
            return zx81Files;
        }

        private static ZX81File ReadBlock(BinaryReader br, string filePath)
        {
            ZX81File zx81File = null;

            // Read block header data
            byte[] nameBytes = br.ReadBytes(BLOCK_MAX_NAME_LENGTH);   // 32 characters max
            byte[] lengthBytes = br.ReadBytes(BLOCK_MAX_LENGTH_LENGTH); // 16 bytes max
            // Get current block name
            StringBuilder sbname = new StringBuilder();
            // The name ends at the first zero byte or after 32 bytes, whichever comes first. Each
            // byte is taken as one character.
            for (int bnum = 0; bnum < BLOCK_MAX_NAME_LENGTH && nameBytes[bnum] != 0; bnum++)
            {
                sbname.Append((char)nameBytes[bnum]);
            }
            string blockname = sbname.ToString();
            // A silence block has a length field but no payload, so nothing more is read and null
            // is returned.
            if (!blockname.Equals("<Silence>"))
            {
                // Get current block length
                StringBuilder sblength = new StringBuilder();
                for (int bnum = 0; bnum < BLOCK_MAX_LENGTH_LENGTH && lengthBytes[bnum] != 0; bnum++)
                {
                    sblength.Append((char)lengthBytes[bnum]);
                }
                // The length field holds decimal digits. For example, the characters 1, 2, 3, 4
                // followed by zeros give 1234 payload bytes.
                int blocklength = Convert.ToInt32(sblength.ToString());
                byte[] programBytes = br.ReadBytes(blocklength);
                zx81File = new ZX81File();
                // The block name is appended, so each block's PC name carries its own block name.
                zx81File.PCFileName = Path.GetFullPath(filePath) + "_" + blockname;
                // If supplied file is an array or bytes then use externally determined file name
                if (programBytes[0] == 0x00 || programBytes[0] == 0x01 || programBytes[0] == 0xff)
                {
                    zx81File.EmbeddedFileNameBytes = ZX81Info.ToZX81Bytes(blockname);
                    zx81File.Data = new List<byte>();
                    zx81File.Data.AddRange(programBytes);
                    zx81File.DetermineFileDetails();
                }
                else // program file has the file name embedded before the program
                {
                        List<byte> fnameBytes = ExtractFileName(programBytes);
                        zx81File.EmbeddedFileNameBytes = fnameBytes;
                        // The name bytes are stripped from the front. For a 200-byte block with a
                        // 5-byte name, 195 bytes are copied starting at index 5.
                        int size = blocklength - fnameBytes.Count;
                        byte[] shorterProgramBytes = new byte[size];
                        Array.Copy(programBytes, fnameBytes.Count, shorterProgramBytes, 0, size);
                        zx81File.Data = new List<byte>();
                        zx81File.Data.AddRange(shorterProgramBytes);
                        zx81File.DetermineFileDetails();
                }
            }
            return zx81File;
        }

        private static List<byte> ExtractFileName(byte[] programBytes)
        {
            bool eof = false;
            List<byte> fileName = new List<byte>();
            int pbnum = 0;
            while (!eof)
            {
                try
                {
                    // If the loop runs past the end of the array without meeting a byte with its
                    // high bit set, IndexOutOfRangeException is thrown, and it is reported as a
                    // missing name.
                    byte bb = programBytes[pbnum];
                    eof = ((bb & 0x80) == 0x80);
                    bb = (byte)(bb & 0x7f);
                    fileName.Add(bb);
                    pbnum++;
                }
                catch
                {
                    throw new ApplicationException("Embedded file name not found");
                }
            }

            return fileName;

        }
        
        private static void ValidateHeaderBlock(BinaryReader br)
        {
            // These must match the four bytes that OutputHeaderBlock writes.
            byte[] hbytes = { 0x45, 0x4f, 0x38, 0x31 };
            BinaryReaderHelper.ValidateBytes(br, hbytes);
        }

        /// <summary>
        /// These are the fixed widths of the name and length fields; the reader and the writer must
        /// use the same values.
        /// </summary>
        const int BLOCK_MAX_NAME_LENGTH = 32;
        const int BLOCK_MAX_LENGTH_LENGTH = 16;
        
        public static void SaveFile(string filePath, List<ZXFile> zx81Files)
        {
            FileValidation.CheckFileExtension(filePath, ".T81");
            if (zx81Files == null || zx81Files.Count == 0)
            {
                throw new ApplicationException("No ZX81 files available");
            }
            // The header must go first, because it creates or truncates the file and every later
            // block is appended to it.
            OutputHeaderBlock(filePath);
            for (int filenum = 0; filenum < zx81Files.Count; filenum++)
            {
                OutputProgramBlock(filePath, zx81Files[filenum]);
                // For three files the output is program, silence, program, silence, program.
                if (filenum != zx81Files.Count - 1) // Don't write silence block to end of file!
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
                    // Output header block
                    bw.Write((byte)0x45);
                    bw.Write((byte)0x4f);
                    bw.Write((byte)0x38);
                    bw.Write((byte)0x31);
                }
            }
        }

        private static void OutputProgramBlock(string filePath, ZXFile zx81File)
        {
            using (FileStream fsOutput = new FileStream(filePath, FileMode.Append))
            {
                using (BinaryWriter bw = new BinaryWriter(fsOutput))
                {
                    // We always offer the first 31 characters of the file name
                    // for the block name
                    
                    byte[] blockname = new byte[BLOCK_MAX_NAME_LENGTH];
                    byte[] blocklength = new byte[BLOCK_MAX_LENGTH_LENGTH];
                    int min, bn;
                    // At most 31 characters are copied, so the 32-byte name field always keeps at
                    // least one zero byte to end the name.
                    for (min = Math.Min(zx81File.EmbeddedFileNameAsAscii.Length, BLOCK_MAX_NAME_LENGTH - 1),
                        bn = 0; bn < min; bn++)
                    {
                        blockname[bn] = (byte) zx81File.EmbeddedFileNameAsAscii[bn];
                    }
                    // Only Data is written as the payload; the name goes into the block name field
                    // alone.
                    int length = zx81File.Data.Count;
                    string slength = length.ToString();
                    bn = 0;
                    // Each decimal digit becomes one byte, so 1234 is written as four bytes
                    // followed by twelve zeros. The string of an int has at most 11 characters, so
                    // it fits the 16-byte field.
                    foreach (char schar in slength)
                    {
                        blocklength[bn] = (byte)schar;
                        bn++;
                    }

                    bw.Write(blockname);
                    bw.Write(blocklength);
                    bw.Write(zx81File.Data.ToArray());
                }
            }
        }

        private static void OutputSilenceBlock(string filePath)
        {
            using (FileStream fsOutput = new FileStream(filePath, FileMode.Append))
            {
                using (BinaryWriter bw = new BinaryWriter(fsOutput))
                {
                    // Output a silence block of approximately 5 seconds
                    byte[] blockname = new byte[BLOCK_MAX_NAME_LENGTH];
                    byte[] blocklength = new byte[BLOCK_MAX_LENGTH_LENGTH];

                    string sname = "<Silence>";
                    string slength = "5000";

                    // Block name
                    for (int bn = 0; bn < sname.Length; bn++)
                    {
                        blockname[bn] = (byte)sname[bn];
                    }

                    //Block length
                    for (int bn = 0; bn < slength.Length; bn++)
                    {
                        blocklength[bn] = (byte)slength[bn];
                    }

                    // Only the two fields are written, and the length 5000 is not followed by any
                    // payload bytes. ReadBlock recognises the name and reads none.
                    bw.Write(blockname);
                    bw.Write(blocklength);
                }
            }
        }

    }
}
