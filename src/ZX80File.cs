using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing.Text;
using System.Drawing;

namespace ZXFileConverter
{
    /// <summary>
    /// A ZX80 program image: Data holds the system bytes followed by the program, and details are
    /// decoded from the words at offsets 8 and 10.
    /// </summary>
    class ZX80File : ZXFile
    {
        [DllImport("gdi32.dll")]
        private static extern IntPtr AddFontMemResourceEx(IntPtr pbFont, uint cbFont, IntPtr pdv, 
                                                                      [In] ref uint pcFonts);

        /// <summary>
        /// The ZX80 font does not need a storage location in the data file.  It can be
        /// internally generated as it is always fixed for the ZX80.  This function
        /// loads it at a cost of some performance when first called.
        /// </summary>
        public override Font FileNameFont
        {
            get
            {
                // The first read copies the font into unmanaged memory and adds it to both the
                // private collection and GDI; the memory stays with the collection, which every
                // ZX80 file shares.
                if (fonts.Families.Length > 0)
                {
                    return new Font(fonts.Families[0], 6);
                }
                byte[] fontdata = Properties.Resources.ZX80Font;
                IntPtr fontmem = Marshal.AllocCoTaskMem(fontdata.Length);
                Marshal.Copy(fontdata, 0, fontmem, fontdata.Length);
                uint dummy = 0;
                fonts.AddMemoryFont(fontmem, fontdata.Length);
                AddFontMemResourceEx(fontmem, (uint)fontdata.Length, IntPtr.Zero, ref dummy);
                return new Font(fonts.Families[0], 6);
            }
        }

        /// <summary>
        /// Families[0] is the first font added to this collection, so only one font family is
        /// expected.
        /// </summary>
        static PrivateFontCollection fonts = new PrivateFontCollection(); 
                        
        /// <summary>
        /// Gets the npw error number for the ZX80 program
        /// </summary>
        public int ErrorNumber
        {
            get { return errorNumber; }
        }

        /// <summary>
        /// Determine program size, etc for a ZX80 program
        /// Work out the ZX80 program length from the E_LINE
        /// and VARS pointers
        /// </summary>
        public void DetermineFileDetails()
        {
            // Get the error number
            errorNumber = Data[0];

            // Calculate the size of the ZX80 program
            // This uses the E_LINE pointer at byte 10/11 of the ZX80 file
            // From this we work out the size of the ZX80 Program
            int eLineIndex = 10;
            // Both E_LINE and VARS must be above 16423, or the file is rejected as corrupt. Data
            // needs at least 12 bytes.
            ushort eLine = ExtractWord(Data, eLineIndex);
            if (eLine <= 16423)
            {
                throw new ApplicationException("Corrupt file - eline too low");
            }
            // For example, an E_LINE of 16500 gives 16500 - 16384 = 116 for the reported size.
            ushort programSize = (ushort)(eLine - 16384);

            // Get the VARS pointer of the program
            int varsIndex = 8;
            ushort varsPointer = ExtractWord(Data, varsIndex);
            if (varsPointer <= 16423)
            {
                throw new ApplicationException("Corrupt file - vars too low");
            }

            Type = "PROGRAM (SIZE=" + programSize.ToString() + 
                   ", VARS=" + varsPointer.ToString() + ")";
        }

        private ushort ExtractWord(List<byte> bytes, int index)
        {
            // Reads a little-endian word: the byte at index is the low byte and the one at index +
            // 1 is the high byte.
            return (ushort)(bytes[index] + (bytes[index + 1] << 8));
        }

        public override string EmbeddedFileName
        {
            get
            {
                return ZX80Info.ToZX80String(EmbeddedFileNameBytes);
            }
            set
            {
                EmbeddedFileNameBytes = ZX80Info.ToZX80Bytes(value);
            }
        }

        public override string EmbeddedFileNameAsAscii
        {
            // Trim removes leading and trailing white space from the converted name; the setter
            // does no trimming.
            get { return ZX80Info.ToASCIIString(EmbeddedFileNameBytes).Trim(); }
            set { EmbeddedFileNameBytes = ZX80Info.ToZX80Bytes(value); }
        }

        /// <summary>
        /// Contains the ZX80 program error number
        /// </summary>
        private int errorNumber;
    }
}
