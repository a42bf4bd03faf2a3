using System;

namespace ZXFileConverter
{
    /// <summary>
    /// A ZX Spectrum file: a 19-byte header block (flag, type, name, length, two parameters,
    /// checksum) and a data block.
    /// </summary>
    class ZXSpectrumFile : ZXFile
    {
        /// <summary>
        /// Determine the type and size of a ZX Spectrum file from its header block
        /// </summary>
        public void DetermineFileDetails()
        {
            ushort dataLength = (ushort)(Header[12] + (Header[13] << 8));
            switch (Header[1])
            {
                case PROGRAM_FILE:
                    Type = "Program (Size=" + dataLength.ToString() + ")";
                    break;

                case NUMBER_ARRAY_FILE:
                    Type = "Number array (Size=" + dataLength.ToString() + ")";
                    break;

                case CHARACTER_ARRAY_FILE:
                    Type = "Character array (Size=" + dataLength.ToString() + ")";
                    break;

                default:
                    Type = "Bytes (Size=" + dataLength.ToString() + ")";
                    break;
            }
        }

        /// <summary>
        /// The Spectrum's printable codes are those of the Jupiter Ace
        /// </summary>
        public override string EmbeddedFileName
        {
            get { return JupiterAceInfo.ToJupiterAceString(EmbeddedFileNameBytes); }
            set { EmbeddedFileNameAsAscii = value; }
        }

        public override string EmbeddedFileNameAsAscii
        {
            get { return JupiterAceInfo.ToASCIIString(EmbeddedFileNameBytes).Trim(); }
            set
            {
                int len = Math.Min(MaxFileNameLength, value.Length);
                EmbeddedFileNameBytes = JupiterAceInfo.ToJupiterAceBytes(value.Substring(0, len));
                // The header's flag byte is 0, so the checksum from byte 1 is that from byte 0
                JupiterAceFile.UpdateFileName(this);
            }
        }

        public override int MaxFileNameLength
        {
            get { return 10; }
        }

        public const byte PROGRAM_FILE = 0;
        public const byte NUMBER_ARRAY_FILE = 1;
        public const byte CHARACTER_ARRAY_FILE = 2;
    }
}
