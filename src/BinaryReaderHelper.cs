using System.IO;

namespace ZXFileConverter
{
    /// <summary>
    /// Every Validate method advances the stream even when it throws.
    /// </summary>
    class BinaryReaderHelper
    {
        /// <summary>
        /// Reads a byte and throws an exception if the value does not match the expected value
        /// </summary>
        public static void ValidateByte(BinaryReader br, byte expectedValue)
        {
            // ReadByte throws EndOfStreamException at end of stream, so a truncated block fails
            // here rather than comparing a default value.
            var value = br.ReadByte();

            if (value != expectedValue)
            {
                throw new System.ApplicationException("Invalid block");
            }
        }

        /// <summary>
        /// Reads count bytes. BinaryReader.ReadBytes returns fewer at end of stream; this throws
        /// EndOfStreamException, as ReadByte does, so a truncated block or program fails here.
        /// </summary>
        public static byte[] ReadBytes(BinaryReader br, int count)
        {
            byte[] bytes = br.ReadBytes(count);
            if (bytes.Length < count)
            {
                throw new EndOfStreamException();
            }
            return bytes;
        }

        /// <summary>
        /// Reads a word from the buffer, taking into account little-endianness
        /// </summary>
        public static ushort ReadWord(BinaryReader br)
        {
            var firstByte = br.ReadByte();
            var secondByte = br.ReadByte();
            // Byte order is low first: bytes 0x34 then 0x12 give 0x1234. The int sum never exceeds
            // 0xFFFF, so the cast loses nothing.
            var value = (ushort) ((secondByte << 8) + firstByte);
            return value;
        }

        /// <summary>
        /// Reads a word and throws an exception if the value does not match the expected value
        /// </summary>
        public static void ValidateWord(BinaryReader br, ushort expectedValue)
        {
            var value = ReadWord(br);

            if (value != expectedValue)
            {
                throw new System.ApplicationException("Invalid block");
            }
        }

        /// <summary>
        /// Reads a double word from the buffer, taking into account little-endianness
        /// </summary>
        public static uint ReadDoubleWord(BinaryReader br)
        {
            var firstByte = br.ReadByte();
            var secondByte = br.ReadByte();
            var thirdByte = br.ReadByte();
            var fourthByte = br.ReadByte();
            // Each byte is cast to uint before shifting so the top byte cannot go through a signed
            // int; bytes 01 02 03 04 give 0x04030201.
            uint value = ((uint)fourthByte << 24) + ((uint)thirdByte << 16) + ((uint)secondByte << 8) + firstByte;
            return value;
        }

        /// <summary>
        /// Reads a double word and throws an exception if the value does not match the expected value
        /// </summary>
        public static void ValidateDoubleWord(BinaryReader br, uint expectedValue)
        {
            var value = ReadDoubleWord(br);

            if (value != expectedValue)
            {
                throw new System.ApplicationException("Invalid block");
            }
        }

        /// <summary>
        /// Reads a sequence of bytes throwing an exception if the actual values differ from the values given
        /// </summary>
        public static void ValidateBytes(BinaryReader br, byte[] bytes)
        {
            // Stops at the first mismatch; bytes before it have already been consumed from the
            // stream. An empty array reads nothing and passes.
            foreach (var expectedByte in bytes)
            {
                ValidateByte(br, expectedByte);
            }
        }
    }
}
