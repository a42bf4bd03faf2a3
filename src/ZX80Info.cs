using System.Collections.Generic;
using System.Text;

namespace ZXFileConverter
{
    /// <summary>
    /// Converts between ZX80 character codes and text. The ZX80 has no lower case, so a-z become
    /// the capitals; a character it lacks becomes 1, as in JupiterAceInfo.
    /// </summary>
    class ZX80Info
    {
        /// <summary>
        /// The characters of codes 0 to 63, codes 2 to 11 being the block graphics; code + 128
        /// is the same character in inverse video
        /// </summary>
        private const string CHARACTERS = " \"▘▝▀▖▌▞▛▒▒▒£$:?()-+*/=><;,.0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// Convert the supplied text to ZX80 bytes
        /// </summary>
        public static List<byte> ToZX80Bytes(string text)
        {
            return ToBytes(text, CHARACTERS);
        }

        /// <summary>
        /// Convert the supplied ZX80 bytes to the characters the ZX80 shows
        /// </summary>
        public static string ToZX80String(List<byte> textBytes)
        {
            return ToText(textBytes, CHARACTERS, false);
        }

        /// <summary>
        /// Convert the supplied ZX80 bytes to text, the block graphics becoming 1
        /// </summary>
        public static string ToASCIIString(List<byte> textBytes)
        {
            return ToText(textBytes, CHARACTERS, true);
        }

        /// <summary>
        /// Convert text to the codes of a character set of 64 characters
        /// </summary>
        internal static List<byte> ToBytes(string text, string characters)
        {
            List<byte> bytes = new List<byte>();
            foreach (char bchar in text)
            {
                char upper = (bchar >= 'a' && bchar <= 'z') ? (char)(bchar - 'a' + 'A') : bchar;
                int code = characters.IndexOf(upper);
                bytes.Add((byte)(code < 0 ? 1 : code));
            }
            return bytes;
        }

        /// <summary>
        /// Convert the codes of a character set of 64 characters to text
        /// </summary>
        internal static string ToText(List<byte> textBytes, string characters, bool ascii)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte bbyte in textBytes)
            {
                int code = bbyte & 0x7f;
                char bchar = code < characters.Length ? characters[code] : (char)1;
                // Only the block graphics lie beyond the first 256 characters
                sb.Append(ascii && bchar > 255 ? (char)1 : bchar);
            }
            return sb.ToString();
        }
    }
}
