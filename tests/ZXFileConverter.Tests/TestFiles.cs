using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ZXFileConverter.Tests
{
    /// <summary>
    /// A folder of test files, removed afterwards, and the machines' file images
    /// </summary>
    public sealed class TestFiles : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "zxfc-" + Guid.NewGuid().ToString("N"));

        public TestFiles()
        {
            Directory.CreateDirectory(Folder);
        }

        public string Write(string name, byte[] bytes)
        {
            string path = Path.Combine(Folder, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        public string PathOf(string name)
        {
            return Path.Combine(Folder, name);
        }

        /// <summary>
        /// Makes a file read-only, to root too through chattr +i, which Dispose takes off
        /// </summary>
        public string ReadOnly(string path)
        {
            File.SetAttributes(path, FileAttributes.ReadOnly);
            Chattr("+i", path);
            readOnlyPaths.Add(path);
            return path;
        }

        private readonly List<string> readOnlyPaths = new List<string>();

        private static void Chattr(string flag, string path)
        {
            ProcessStartInfo start = new ProcessStartInfo("chattr", flag + " \"" + path + "\"") { UseShellExecute = false, RedirectStandardError = true };
            using (Process chattr = Process.Start(start))
            {
                chattr.WaitForExit();
            }
        }

        /// <summary>
        /// libgdiplus keeps each font added from memory in a temporary file
        /// </summary>
        public static int FontFiles()
        {
            return Directory.GetFiles(Path.GetTempPath(), "ff*").Length;
        }

        public void Dispose()
        {
            readOnlyPaths.ForEach(path => Chattr("-i", path));
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// A ZX80 image of the given length: ERR_NR 255, VARS at offset 8 and E_LINE at 10
        /// </summary>
        public static byte[] ZX80Program(int length, byte fill)
        {
            return Program(length, fill, 255, 16384, 8, 10);
        }

        /// <summary>
        /// A ZX81 image of the given length: VERSN 0, VARS at offset 7 and E_LINE at 11
        /// </summary>
        public static byte[] ZX81Program(int length, byte fill)
        {
            return Program(length, fill, 0, 16393, 7, 11);
        }

        private static byte[] Program(int length, byte fill, byte firstByte, int origin, int varsIndex, int eLineIndex)
        {
            byte[] image = Enumerable.Repeat(fill, length).ToArray();
            image[0] = firstByte;
            SetWord(image, varsIndex, origin + length - 1);
            SetWord(image, eLineIndex, origin + length);
            image[length - 1] = 0x80;
            return image;
        }

        /// <summary>
        /// A block as a .TAP file holds it: length word, the bytes and their XOR checksum
        /// </summary>
        public static byte[] TapeBlock(params byte[] bytes)
        {
            byte checksum = 0;
            foreach (byte b in bytes)
            {
                checksum ^= b;
            }
            List<byte> block = new List<byte> { (byte)(bytes.Length + 1), (byte)((bytes.Length + 1) >> 8) };
            block.AddRange(bytes);
            block.Add(checksum);
            return block.ToArray();
        }

        /// <summary>
        /// A ZX Spectrum file as a .TAP file holds it: header block and data block
        /// </summary>
        public static byte[] ZXSpectrumTape(byte type, string name, byte[] data)
        {
            byte[] header = new byte[18];
            header[1] = type;
            Name(name).CopyTo(header, 2);
            SetWord(header, 12, data.Length);
            return TapeBlock(header).Concat(TapeBlock(new byte[] { 0xFF }.Concat(data).ToArray())).ToArray();
        }

        /// <summary>
        /// A Jupiter Ace file as a .DIC or .TAP file holds it: a 26-byte header block (type 0 a
        /// dictionary) and a data block
        /// </summary>
        public static byte[] JupiterAceTape(byte type, string name, byte[] data)
        {
            byte[] header = new byte[25];
            header[0] = type;
            Name(name).CopyTo(header, 1);
            SetWord(header, 11, data.Length);
            return TapeBlock(header).Concat(TapeBlock(data)).ToArray();
        }

        private static byte[] Name(string name)
        {
            return name.PadRight(10).Select(c => (byte)c).ToArray();
        }

        private static void SetWord(byte[] bytes, int index, int value)
        {
            bytes[index] = (byte)value;
            bytes[index + 1] = (byte)(value >> 8);
        }
    }
}
