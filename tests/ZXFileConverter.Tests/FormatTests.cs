/*
 * Checks format rules through the converters' static load and save methods, on files written into
 * a TestFiles temporary folder. The TZX test builds tapes by hand from the ten-byte header plus
 * the block cut from a saved file. It checks that description blocks are passed over and that
 * unknown or short blocks are refused. Other tests cover surplus bytes after a ZX81 image, name
 * cutting on rename, checksum and file type refusals, a second JUP save replacing the first, and
 * the ZX80 and ZX81 character mappings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace ZXFileConverter.Tests
{
    /// <summary>
    /// The rules of the formats and character sets that the jobs rest on
    /// </summary>
    public sealed class FormatTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so each test gets
        /// its own folder.
        /// </summary>
        private readonly TestFiles files = new TestFiles();

        public void Dispose()
        {
            files.Dispose();
        }

        /// <summary>
        /// Its length, 10, is how many bytes Skip drops to leave only the blocks of a saved file.
        /// </summary>
        private static readonly byte[] TZX_HEADER = { 0x5A, 0x58, 0x54, 0x61, 0x70, 0x65, 0x21, 0x1A, 1, 20 };

        [Fact]
        public void ZXTapeFilesPassOverDescriptionsAndRefuseOtherOrShortBlocks()
        {
            byte[] image = TestFiles.ZX80Program(45, 1);
            ZX80ZXTapeFile.SaveFile(files.PathOf("game.tzx"), new List<ZXFile> { ZX80FileOf(image) });
            // After the header, the file holds only the one program block that SaveFile wrote.
            byte[] program = File.ReadAllBytes(files.PathOf("game.tzx")).Skip(TZX_HEADER.Length).ToArray();
            // Two blocks the loader must pass over, each an ID followed by a length (a byte for
            // the first, a word for the second) and that many bytes. They are placed both before
            // and after the program.
            byte[] description = { 0x30, 2, (byte)'h', (byte)'i', 0x32, 1, 0, 0 };

            string described = files.Write("described.tzx", TZX_HEADER.Concat(description).Concat(program).Concat(description).ToArray());
            // Only the program comes back, with its image unchanged.
            Assert.Equal(image, Assert.Single(ZX80ZXTapeFile.LoadFile(described)).Data);

            // The unknown ID 0x20 must be refused, and its hex form must appear in the message.
            string unknown = files.Write("unknown.tzx", TZX_HEADER.Concat(new byte[] { 0x20, 0, 0 }).Concat(program).ToArray());
            Assert.Contains("0x20", Assert.Throws<ApplicationException>(() => ZX80ZXTapeFile.LoadFile(unknown)).Message);

            // Dropping the last byte leaves the block shorter than its length word says.
            string shortBlock = files.Write("short.tzx", TZX_HEADER.Concat(program.Take(program.Length - 1)).ToArray());
            Assert.Equal("Data block is corrupt", Assert.Throws<ApplicationException>(() => ZX80ZXTapeFile.LoadFile(shortBlock)).Message);
        }

        /// <summary>
        /// A ZX80File with only Data set is enough for SaveFile here.
        /// </summary>
        private static ZX80File ZX80FileOf(byte[] image)
        {
            ZX80File zx80File = new ZX80File();
            zx80File.Data = image.ToList();
            return zx80File;
        }

        [Fact]
        public void AZX81ProgramCountsTheBytesAfterItsImage()
        {
            byte[] image = TestFiles.ZX81Program(130, 3);
            // Five zero bytes after the 130-byte image must be counted as surplus and left out of
            // Data.
            string path = files.Write("surplus.p", image.Concat(new byte[5]).ToArray());

            ZX81File zx81File = ZX81NamelessProgramFile.LoadFile(path);
            Assert.Equal(5, zx81File.NumberOfSurplusBytes);
            Assert.Equal(image, zx81File.Data);
            // The image's first byte, VERSN, is 0.
            Assert.Equal(0, zx81File.VersionNumber);
        }

        [Fact]
        public void ARenamedZXSpectrumFileSavesUnderItsNewName()
        {
            string tap = files.Write("one.tap", TestFiles.ZXSpectrumTape(0, "loader", new byte[] { 1, 2, 3 }));
            ZXSpectrumFile zxSpectrumFile = Assert.Single(ZXSpectrumTapeFile.LoadFile(tap));

            // The 18 characters are cut to MaxFileNameLength, 10, giving "a much lon", and the
            // header is rewritten, so the saved TZX carries the short name.
            zxSpectrumFile.EmbeddedFileNameAsAscii = "a much longer name";
            ZXSpectrumZXTapeFile.SaveFile(files.PathOf("renamed.tzx"), new List<ZXFile> { zxSpectrumFile });
            Assert.Equal("a much lon", Assert.Single(ZXSpectrumZXTapeFile.LoadFile(files.PathOf("renamed.tzx"))).EmbeddedFileNameAsAscii);
        }

        [Fact]
        public void AZXSpectrumTzxBlockWithAWrongChecksumIsRefused()
        {
            string tap = files.Write("one.tap", TestFiles.ZXSpectrumTape(0, "loader", new byte[] { 1, 2, 3 }));
            ZXSpectrumZXTapeFile.SaveFile(files.PathOf("one.tzx"), ZXSpectrumTapeFile.LoadFile(tap).Cast<ZXFile>().ToList());
            byte[] tzx = File.ReadAllBytes(files.PathOf("one.tzx"));
            // This changes the low bit of a byte near the end, inside the last block written, so
            // the block no longer matches its checksum.
            tzx[tzx.Length - 2] ^= 1;

            string damaged = files.Write("damaged.tzx", tzx);
            Assert.Equal("Data block is checksum error", Assert.Throws<ApplicationException>(() => ZXSpectrumZXTapeFile.LoadFile(damaged)).Message);
        }

        [Fact]
        public void JupiterAceBytesAndDictionaryFilesRefuseTheOtherType()
        {
            // Type 0 marks a dictionary, which a .byt load must refuse. Type 32 in a .dic must
            // likewise be refused.
            string dictionary = files.Write("words.byt", TestFiles.JupiterAceTape(0, "words", new byte[] { 1 }));
            Assert.Equal("Not a bytes file", Assert.Throws<ApplicationException>(() => JupiterAceBytesFile.LoadFile(dictionary)).Message);

            string bytes = files.Write("screen.dic", TestFiles.JupiterAceTape(32, "screen", new byte[] { 1 }));
            Assert.Equal("Not a dictionary file", Assert.Throws<ApplicationException>(() => JupiterAceDictionaryFile.LoadFile(bytes)).Message);
        }

        [Fact]
        public void SavingAJupFileReplacesTheOldOne()
        {
            List<ZXFile> words = JupiterAceDictionaryFile.LoadFile(files.Write("words.dic", TestFiles.JupiterAceTape(0, "words", new byte[] { 1 }))).Cast<ZXFile>().ToList();
            // Two files are saved first, then one is saved over them. Loading back must find one
            // file, so the second save replaced the old content rather than appending.
            JupiterAceJUPFile.SaveFile(files.PathOf("old.jup"), words.Concat(words).ToList());

            JupiterAceJUPFile.SaveFile(files.PathOf("old.jup"), words);
            Assert.Single(JupiterAceJUPFile.LoadFile(files.ReadOnly(files.PathOf("old.jup"))));
        }

        [Fact]
        public void TheZX80AndZX81CharacterSetsTakeLowerCaseAsCapitals()
        {
            // Lower case gives the same codes as capitals. The two sets differ here only at the
            // quote and the equals sign.
            Assert.Equal(new byte[] { 38, 63, 0, 37, 27, 1, 22, 12, 1 }, ZX80Info.ToZX80Bytes("aZ 9.\"=£~"));
            Assert.Equal(new byte[] { 38, 63, 0, 37, 27, 11, 20, 12, 1 }, ZX81Info.ToZX81Bytes("aZ 9.\"=£~"));
            // A code with 128 added reads back as the same character.
            Assert.Equal("A\"£", ZX80Info.ToZX80String(new List<byte> { 38 + 128, 1, 12 }));
            Assert.Equal("A\"£", ZX81Info.ToZX81String(new List<byte> { 38 + 128, 11, 12 }));
            Assert.Equal("\u0001A", ZX81Info.ToASCIIString(new List<byte> { 8, 38 }));
        }
    }
}
