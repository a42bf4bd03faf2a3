using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Text;

namespace ZXFileConverter
{
    /// <summary>
    /// A Jupiter Ace file: a 27-byte header (type, name, lengths, checksum) and a data block.
    /// </summary>
    class JupiterAceFile : ZXFile
    {

        [DllImport("gdi32.dll")]
        private static extern IntPtr AddFontMemResourceEx(IntPtr pbFont, uint cbFont, IntPtr pdv,
                                                                      [In] ref uint pcFonts);

        /// <summary>
        /// The Jupiter Ace font does not need a storage location in the data file.  It can be
        /// internally generated as it is always fixed for the Jupiter Ace.  This function
        /// loads it at a cost of some performance when first called.
        /// </summary>
        public override Font FileNameFont
        {
            get
            {
                // The font is added once; its memory stays with the collection, which every
                // Jupiter Ace file shares.
                if (fonts.Families.Length > 0)
                {
                    return new Font(fonts.Families[0], 6);
                }
                byte[] fontdata = Properties.Resources.JupiterAceFont;
                IntPtr fontmem = Marshal.AllocCoTaskMem(fontdata.Length);
                Marshal.Copy(fontdata, 0, fontmem, fontdata.Length);
                uint dummy = 0;
                fonts.AddMemoryFont(fontmem, fontdata.Length);
                AddFontMemResourceEx(fontmem, (uint)fontdata.Length, IntPtr.Zero, ref dummy);
                return new Font(fonts.Families[0], 6);
            }
        }

        static PrivateFontCollection fonts = new PrivateFontCollection();

        public override string EmbeddedFileName
        {
            get
            {
                return JupiterAceInfo.ToJupiterAceString(EmbeddedFileNameBytes);
            }
            set
            {
                // Names are cut to the first 10 characters so they fit the header's 10-byte name
                // field.
                int len = Math.Min(MaxFileNameLength, value.Length);
                EmbeddedFileNameBytes = JupiterAceInfo.ToJupiterAceBytes(value.Substring(0, len));
                UpdateFileName(this);
            }
        }

        public override string EmbeddedFileNameAsAscii
        {
            get { return JupiterAceInfo.ToASCIIString(EmbeddedFileNameBytes).Trim(); }
            set
            {
                int len = Math.Min(MaxFileNameLength, value.Length);
                EmbeddedFileNameBytes = JupiterAceInfo.ToJupiterAceBytes(value.Substring(0, len));
                UpdateFileName(this);
            }
        }

        /// <summary>
        /// Updates the header block with the file name bytes; a ZX Spectrum header, whose name
        /// and checksum lie at the same places, too
        /// </summary>
        internal static void UpdateFileName(ZXFile zxFile)
        {
            List<byte> header = zxFile.Header;
            int byteno = 0;
            // Transfer the bytes we have first to the header
            for (; byteno < zxFile.EmbeddedFileNameBytes.Count; byteno++)
            {
                header[byteno + 2] = zxFile.EmbeddedFileNameBytes[byteno];
            }
            // Pad any remaining spaces in the file name with spaces
            for (; byteno < 10; byteno++)
            {
                // Short names are padded with spaces to fill all 10 name bytes.
                header[byteno + 2] = (byte)' ';
            }
            // Recalculate the checksum
            header[header.Count - 1] = CalculateHeaderBlockChecksum(header);
        }
        /// <summary>
        /// Calculates the checksum for the header block of a Jupiter Ace 
        /// JUP file
        /// </summary>
        /// <returns>The checksum for the header block</returns>
        private static byte CalculateHeaderBlockChecksum(List<byte> header)
        {
            byte chksum = 0;
            // Byte 0 is the flag byte, which the checksum leaves out
            for (int bnum = 1; bnum < header.Count - 1; bnum++)
            {
                chksum = (byte)(chksum ^ header[bnum]);
            }
            return chksum;

        }

        /// <summary>
        /// Get the maximum number of charachters in the file name
        /// </summary>
        public override int MaxFileNameLength
        {
            get
            {
                return 10;
            }
        }

        /// <summary>
        /// Returns if the file passed in is a dictionary file type
        /// </summary>
        /// <param name="jupiterAceFile">The relevant file</param>
        /// <returns>True, dictionary type, False, not a dictionary type</returns>
        public static bool DictionaryFile(JupiterAceFile jupiterAceFile)
        {
            byte[] header = jupiterAceFile.Header.ToArray();
            if (header[1] == JupiterAceFile.DICTIONARY_FILE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handy function to extract a 16-bit word from the specified
        /// bytes
        /// </summary>
        /// <param name="bytes">The bytes to process</param>
        /// <param name="index">The start index</param>
        /// <returns>The 16-bit word</returns>
        private ushort ExtractWord(List<byte> bytes, int index)
        {
            return (ushort)(bytes[index] + (bytes[index + 1] << 8));
        }
        /// <summary>
        /// Determine program size, etc for a Jupite Ace program
        /// Work out the length from the header information
        /// </summary>
        public void DetermineFileDetails()
        {
            // Get content type
            byte contentType = Header[1];
            // Header bytes 12-13 hold the little-endian length, which both types report.
            ushort dataLength = ExtractWord(Header, 12);
            switch (contentType)
            {
                case JupiterAceFile.DICTIONARY_FILE:
                {
                    Type = "Dictionary (Size=" + dataLength.ToString() + ")";
                    break;
                }
                default:
                {
                    Type = "Bytes (Size=" + dataLength.ToString() + ")";
                    break;
                }
            }
        }
        /// <summary>
        /// The flag byte of a header block, which is 27 bytes long
        /// </summary>
        public const byte HEADER_BLOCK = 0xff;
        /// <summary>
        /// The flag byte of a data block, which has no set length
        /// </summary>
        public const byte DATA_BLOCK = 0x00;
        /// <summary>
        /// The dictionary file is a code 0
        /// </summary>
        public const byte DICTIONARY_FILE = 0x00;
        /// <summary>
        /// The bytes file is a code 255
        /// </summary>
        public const byte BYTES_FILE = 0xff;
    }
}
