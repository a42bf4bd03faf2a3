using System;
using System.Collections.Generic;

namespace ZXFileConverter
{
    /// <summary>
    /// A ZX81 program image: Data holds the system bytes from VERSN followed by the program, and
    /// details are decoded from the words at offsets 7 and 11.
    /// </summary>
    class ZX81File : ZXFile
    {
        /// <summary>
        /// Gets the version number (VERSN) of the ZX81 program, 0 on a ZX81
        /// </summary>
        public int VersionNumber
        {
            get { return versionNumber; }
        }

        /// <summary>
        /// Determine program size, etc for a ZX81 program
        /// Work out the ZX81 program length from the E_LINE
        /// and VARS pointers
        /// </summary>
        public void DetermineFileDetails()
        {
            // Get the version number
            versionNumber = Data[0];

            // The image starts at VERSN (16393) and ends at E_LINE, whose word is at byte 11/12.
            // The program area starts at 16509, so both pointers must lie above 16508.
            ushort eLine = ExtractWord(Data, 11);
            if (eLine <= 16508)
            {
                throw new ApplicationException("Corrupt file - eline too low");
            }
            ushort programSize = (ushort)(eLine - 16393);

            // Get the VARS pointer of the program
            ushort varsPointer = ExtractWord(Data, 7);
            if (varsPointer <= 16508)
            {
                throw new ApplicationException("Corrupt file - vars too low");
            }

            Type = "PROGRAM (SIZE=" + programSize.ToString() +
                   ", VARS=" + varsPointer.ToString() + ")";
        }

        private ushort ExtractWord(List<byte> bytes, int index)
        {
            return (ushort)(bytes[index] + (bytes[index + 1] << 8));
        }

        public override string EmbeddedFileName
        {
            get { return ZX81Info.ToZX81String(EmbeddedFileNameBytes); }
            set { EmbeddedFileNameBytes = ZX81Info.ToZX81Bytes(value); }
        }

        public override string EmbeddedFileNameAsAscii
        {
            get { return ZX81Info.ToASCIIString(EmbeddedFileNameBytes).Trim(); }
            set { EmbeddedFileNameBytes = ZX81Info.ToZX81Bytes(value); }
        }

        /// <summary>
        /// Contains the ZX81 program version number
        /// </summary>
        private int versionNumber;
    }
}
