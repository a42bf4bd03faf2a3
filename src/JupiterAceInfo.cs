using System;
using System.Collections.Generic;
using System.Text;

namespace ZXFileConverter
{
    /// <summary>
    /// Converts between Jupiter Ace character codes and ASCII. Codes outside 32..127 become 1,
    /// except for the three signs mapped below.
    /// </summary>
    class JupiterAceInfo
    {
        /// <summary>
        /// Convert the supplied ASCII character to Jupiter Ace
        /// binary format
        /// </summary>
        /// <param name="code">The character to convert</param>
        /// <returns>The Jupiter Ace version of the character or
        /// the character unchanged if it needs no conversion</returns>
        public static byte JupiterAceCharacter(char code)
        {
            // Control codes and any character above 127 that is not listed become 1. The casts
            // below are therefore always within one byte.
            if (code < 32) // Control codes
            {
                code = (char)1;
            }
            else if (code == 163) // GBP sign
            {
                // These three characters are mapped onto Ace codes 96, 124 and 127, so they
                // survive conversion to Ace bytes.
                code = (char)96;
            }
            else if (code == 166) // Broken bar
            {
                code = (char)124;
            }
            else if (code == 169) // Copyright sign
            {
                code = (char)127;
            }
            else if (code > 127)
            {
                code = (char)1;
            }
            return (byte)code;
        }
        /// <summary>
        /// Convert the supplied character in Jupiter Ace binary format
        /// to ASCII format
        /// </summary>
        /// <param name="code">The character to convert</param>
        /// <returns>The ASCII version of the character or
        /// the character unchanged if it could not be 
        /// converted</returns>
        public static char ASCIICharacter(byte code)
        {
            return JupiterAceInfo.ASCIICharacter((char)code);
        }
        /// <summary>
        /// Convert the supplied character in Jupiter Ace binary format
        /// to ASCII format
        /// </summary>
        /// <param name="code">The character to convert</param>
        /// <returns>The ASCII version of the character or
        /// the character unchanged if it could not be 
        /// converted</returns>
        public static char ASCIICharacter(char code)
        {
            // Decoding maps only out-of-range codes to 1. Codes 96, 124 and 127 come back as
            // themselves, not as the signs they were encoded from.
            if (code < 32) // Control codes
            {
                code = (char)1;
            }
            else if (code > 127)
            {
                code = (char)1;
            }
            return code;
        }
        /// <summary>
        /// Convert the supplied string in Jupiter Ace binary format
        /// to ASCII format
        /// </summary>
        /// <param name="bytes">Contains the string to convert as bytes</param>
        /// <returns>The ASCII version of the string</returns>
        public static string ToASCIIString(List<byte> bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte bbyte in bytes)
            {
                sb.Append(ASCIICharacter(bbyte));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Convert the supplied string in Jupiter Ace string format
        /// to ASCII format
        /// </summary>
        /// <param name="zxJupiterAceText">Contains the string to convert</param>
        /// <returns>The ASCII version of the string</returns>
        public static string ToASCIIString(string zxJupiterAceText)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char bchar in zxJupiterAceText)
            {
                sb.Append(ASCIICharacter(bchar));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Convert the supplied bytes list (Jupiter Ace characters) to
        /// Jupiter Ace string format
        /// </summary>
        /// <param name="textBytes">Contains the bytes to convert to a string</param>
        /// <returns>The string version of the bytes</returns>
        public static string ToJupiterAceString(List<byte> textBytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte bbyte in textBytes)
            {
                // No conversion is done here: each byte becomes the char with the same code.
                char bchar = (char)bbyte;
                sb.Append(bchar);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Convert the supplied ASCII text to Jupiter Ace string format
        /// </summary>
        /// <param name="asciiText">Contains the ASCII text to convert</param>
        /// <returns>The Jupiter Ace version of the text</returns>
        public static string ToJupiterAceString(string asciiText)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char bchar in asciiText)
            {
                char ast = (char)JupiterAceCharacter(bchar);
                sb.Append(ast);
            }
            return sb.ToString();

        }
        /// <summary>
        /// Convert the supplied text to Jupiter Ace bytes
        /// </summary>
        /// <param name="text">Contains the text to convert</param>
        /// <returns>Converted version of the text as bytes</returns>
        public static List<byte> ToJupiterAceBytes(string text)
        {
            List<byte> bytes = new List<byte>();
            foreach (char bchar in text)
            {
                // Each character becomes exactly one byte, so the byte count equals the text
                // length.
                bytes.Add(JupiterAceCharacter(bchar));
            }
            return bytes;
        }
    }
}
