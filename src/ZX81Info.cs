using System.Collections.Generic;

namespace ZXFileConverter
{
    /// <summary>
    /// Converts between ZX81 character codes and text, as ZX80Info does for the ZX80
    /// </summary>
    class ZX81Info
    {
        /// <summary>
        /// The characters of codes 0 to 63, codes 1 to 10 being the block graphics; code + 128
        /// is the same character in inverse video
        /// </summary>
        private const string CHARACTERS = " ▘▝▀▖▌▞▛▒▒▒\"£$:?()><=+-*/;,.0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public static List<byte> ToZX81Bytes(string text)
        {
            return ZX80Info.ToBytes(text, CHARACTERS);
        }

        public static string ToZX81String(List<byte> textBytes)
        {
            return ZX80Info.ToText(textBytes, CHARACTERS, false);
        }

        public static string ToASCIIString(List<byte> textBytes)
        {
            return ZX80Info.ToText(textBytes, CHARACTERS, true);
        }
    }
}
