using System.Collections.Generic;

namespace ZXFileConverter
{
    /// <summary>
    /// A BYT file holds exactly one bytes file in the layout of a DIC file: a header block and a
    /// data block, each stored as a length word plus bytes ending in an XOR checksum.
    /// </summary>
    class JupiterAceBytesFile
    {
        public static List<JupiterAceFile> LoadFile(string filePath)
        {
            return JupiterAceDictionaryFile.LoadFile(filePath, ".BYT", false);
        }

        public static void SaveFile(string filePath, ZXFile jupiterAceFile)
        {
            JupiterAceDictionaryFile.SaveFile(filePath, jupiterAceFile, ".BYT", false);
        }
    }
}
