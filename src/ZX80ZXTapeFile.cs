using System;
using System.Collections.Generic;
using System.IO;

namespace ZXFileConverter
{
    /// <summary>
    /// Reads and writes ZX80 programs in the TZX tape format: after the TZX header, one
    /// generalized data block (0x19) a program, holding the program image with no name, as a ZX80
    /// saves it. The TZX code here is shared by the ZX81 and ZX Spectrum TZX files.
    /// </summary>
    class ZX80ZXTapeFile
    {
        public static List<ZX80File> LoadFile(string filePath)
        {
            FileValidation.CheckFileExtension(filePath, ".TZX");
            FileValidation.CheckFileExists(filePath);

            List<ZX80File> zx80Files = new List<ZX80File>();
            using (BinaryReader br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read)))
            {
                ValidateHeader(br);
                while (NextBlock(br, GENERALIZED_DATA_BLOCK))
                {
                    // The tape holds no name, so the PC file name is used, as in ZX80TapeFile
                    ZX80File zx80File = new ZX80File();
                    zx80File.PCFileName = Path.GetFullPath(filePath);
                    zx80File.EmbeddedFileNameBytes = ZX80Info.ToZX80Bytes(Path.GetFileNameWithoutExtension(filePath));
                    zx80File.Data = ExtractGeneralizedDataBlock(br);
                    zx80File.DetermineFileDetails();
                    zx80Files.Add(zx80File);
                }
            }
            return zx80Files;
        }

        public static void SaveFile(string filePath, List<ZXFile> zx80Files)
        {
            FileValidation.CheckFileExtension(filePath, ".TZX");
            if (zx80Files == null || zx80Files.Count == 0)
            {
                throw new ApplicationException("No ZX80 files available");
            }

            using (BinaryWriter bw = new BinaryWriter(new FileStream(filePath, FileMode.Create)))
            {
                OutputHeader(bw);
                foreach (ZXFile zx80File in zx80Files)
                {
                    OutputGeneralizedDataBlock(bw, zx80File.Data);
                }
            }
        }

        /// <summary>
        /// Checks the TZX header: "ZXTape!", 0x1A, major version 1 and any minor version
        /// </summary>
        internal static void ValidateHeader(BinaryReader br)
        {
            BinaryReaderHelper.ValidateBytes(br, HEADER);
            BinaryReaderHelper.ValidateByte(br, 1);
            br.ReadByte();
        }

        internal static void OutputHeader(BinaryWriter bw)
        {
            bw.Write(HEADER);
            bw.Write((byte)1);
            bw.Write((byte)20);
        }

        /// <summary>
        /// Reads the ID of the next block, passing over text description and archive info blocks.
        /// Returns false at the end of the file; any other block is refused.
        /// </summary>
        internal static bool NextBlock(BinaryReader br, byte blockId)
        {
            try
            {
                while (br.BaseStream.Position < br.BaseStream.Length)
                {
                    byte id = br.ReadByte();
                    if (id == blockId)
                    {
                        return true;
                    }
                    else if (id == TEXT_DESCRIPTION_BLOCK)
                    {
                        br.ReadBytes(br.ReadByte());
                    }
                    else if (id == ARCHIVE_INFO_BLOCK)
                    {
                        br.ReadBytes(BinaryReaderHelper.ReadWord(br));
                    }
                    else
                    {
                        throw new ApplicationException("Unsupported TZX block 0x" + id.ToString("X2"));
                    }
                }
                return false;
            }
            catch (EndOfStreamException)
            {
                throw new ApplicationException("Data block is corrupt");
            }
        }

        /// <summary>
        /// Reads the body of a generalized data block with one data symbol a bit, as the ZX80 and
        /// ZX81 save, and returns its data stream
        /// </summary>
        internal static List<byte> ExtractGeneralizedDataBlock(BinaryReader br)
        {
            try
            {
                uint blockLength = BinaryReaderHelper.ReadDoubleWord(br);
                long blockEnd = br.BaseStream.Position + blockLength;
                BinaryReaderHelper.ReadWord(br); // Pause
                uint totp = BinaryReaderHelper.ReadDoubleWord(br);
                int npp = br.ReadByte();
                int asp = br.ReadByte();
                uint totd = BinaryReaderHelper.ReadDoubleWord(br);
                int npd = br.ReadByte();
                int asd = br.ReadByte();
                // Pass over the pilot and sync symbols with their table, and the data symbols
                if (totp > 0)
                {
                    br.ReadBytes(asp * (1 + 2 * npp) + (int)totp * 3);
                }
                br.ReadBytes(asd * (1 + 2 * npd));
                byte[] data = br.ReadBytes((int)((totd + 7) / 8));
                // A short block, or symbols that are not bits, leave the stream elsewhere
                if (br.BaseStream.Position != blockEnd)
                {
                    throw new ApplicationException("Data block is corrupt");
                }
                return new List<byte>(data);
            }
            catch (EndOfStreamException)
            {
                throw new ApplicationException("Data block is corrupt");
            }
        }

        /// <summary>
        /// Writes a generalized data block with no pilot, one data symbol a bit, most significant
        /// bit first
        /// </summary>
        internal static void OutputGeneralizedDataBlock(BinaryWriter bw, List<byte> data)
        {
            bw.Write(GENERALIZED_DATA_BLOCK);
            bw.Write((uint)(14 + 2 * (1 + 2 * PULSE_LENGTHS) + data.Count)); // Rest of the block
            bw.Write((ushort)PAUSE);
            bw.Write((uint)0);                  // TOTP: no pilot or sync symbols
            bw.Write((byte)0);                  // NPP
            bw.Write((byte)0);                  // ASP
            bw.Write((uint)(data.Count * 8));   // TOTD
            bw.Write((byte)PULSE_LENGTHS);      // NPD
            bw.Write((byte)2);                  // ASD
            // A 0 bit is 4 pulses and a 1 bit 9, the silence after the bit lengthening the last
            foreach (int pulses in new int[] { 4, 9 })
            {
                bw.Write((byte)0); // Each pulse length ends in an edge
                for (int pulse = 0; pulse < PULSE_LENGTHS / 2; pulse++)
                {
                    bw.Write((ushort)(pulse < pulses ? PULSE_HIGH : 0));
                    bw.Write((ushort)(pulse < pulses - 1 ? PULSE_LOW : pulse == pulses - 1 ? PULSE_LOW + BIT_SILENCE : 0));
                }
            }
            bw.Write(data.ToArray());
        }

        private static readonly byte[] HEADER = { 0x5A, 0x58, 0x54, 0x61, 0x70, 0x65, 0x21, 0x1A }; // ZXTape!
        internal const byte STANDARD_SPEED_DATA_BLOCK = 0x10;
        internal const byte GENERALIZED_DATA_BLOCK = 0x19;
        private const byte TEXT_DESCRIPTION_BLOCK = 0x30;
        private const byte ARCHIVE_INFO_BLOCK = 0x32;
        /// <summary>
        /// Pause after each block in ms, and the pulses in T-states
        /// </summary>
        internal const int PAUSE = 1000;
        private const int PULSE_LENGTHS = 18;
        private const int PULSE_HIGH = 530;
        private const int PULSE_LOW = 520;
        private const int BIT_SILENCE = 4689;
    }
}
