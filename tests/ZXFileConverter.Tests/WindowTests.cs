/*
 * Drives the real window. Each test gets a fresh window that is shown, a TestFiles folder, and a
 * timer that every 500 ms closes any other open form and records its text. The timer is a Windows
 * Forms one, so it also ticks inside a modal message box's loop, and a box cannot block the test.
 * Files are loaded through the model, while computer choice, moves, removal, clearing and renaming
 * go through the buttons. Results are read from the rows' Tags and, by reflection, from the
 * model's private zxFiles_ list. Parallelization is off for the assembly, so no two tests' windows
 * are open at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZXFileConverter.Tests
{
    /// <summary>
    /// The jobs, through the window and the model it creates
    /// </summary>
    public sealed class WindowTests : IDisposable
    {
        /// <summary>
        /// A new window is made for each test, so every test starts with the ZX80 chosen and an
        /// empty list.
        /// </summary>
        private readonly ZXFileConverter window = new ZXFileConverter();
        private readonly TestFiles files = new TestFiles();
        private readonly Timer messageBoxCloser = new Timer { Interval = 500 };
        private readonly List<string> messages = new List<string>();

        public WindowTests()
        {
            // A broken job shows a message box, which would block: close it and fail the test, unless
            // the test expects it. Mono's message box holds its text in UIAMessage
            messageBoxCloser.Tick += (sender, e) =>
            {
                // ToList copies the forms first, because closing one changes Application.OpenForms
                // during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form != window).ToList())
                {
                    // The text is not public, so it is read by reflection.
                    PropertyInfo text = form.GetType().GetProperty("UIAMessage", BindingFlags.NonPublic | BindingFlags.Instance);
                    messages.Add((string)text.GetValue(form));
                    form.Close();
                }
            };
            messageBoxCloser.Start();
            // The window is shown so its buttons are visible, because PerformClick raises Click
            // only when the button can be selected.
            window.Show();
        }

        public void Dispose()
        {
            // The timer is disposed first, so no tick runs against the disposed window.
            messageBoxCloser.Dispose();
            window.Dispose();
            files.Dispose();
            // This is asserted last, after cleanup, so an unexpected message fails the test
            // without leaving files or open forms behind.
            Assert.Empty(messages);
        }

        private List<ZXFile> Rows()
        {
            return window.listViewFiles.Items.Cast<ListViewItem>().Select(item => (ZXFile)item.Tag).ToList();
        }

        private List<ZXFile> ModelFiles()
        {
            // zxFiles_ is private, so these tests depend on that field name.
            FieldInfo field = typeof(ZXFileConverterModel).GetField("zxFiles_", BindingFlags.NonPublic | BindingFlags.Instance);
            return (List<ZXFile>)field.GetValue(window.model_);
        }

        private void Load(params string[] paths)
        {
            // Calling the model skips the open dialog, and the tests expect the rows to appear
            // afterwards.
            window.model_.LoadFiles(paths);
        }

        private List<ZXFile> LoadBack(string name)
        {
            // Clearing first means the rows afterwards hold only the saved file's contents.
            window.buttonClear.PerformClick();
            Load(files.PathOf(name));
            return Rows();
        }

        private void Select(int index)
        {
            // Clearing first makes this index the only selection, which MoveSelectedFile, rename
            // and SaveFiles rely on.
            window.listViewFiles.SelectedItems.Clear();
            window.listViewFiles.Items[index].Selected = true;
        }

        [Fact]
        public void StartsOnTheZX80AndAComputerChoiceClearsTheFiles()
        {
            Assert.True(window.radioButtonZX80.Checked);
            Load(files.Write("game.o", TestFiles.ZX80Program(45, 1)));
            Assert.Single(ModelFiles());

            window.radioButtonJupiterAce.PerformClick();
            Assert.Equal(ZXFileConverterModel.ComputerType.JUPITER_ACE, window.model_.Computer);
            Assert.Empty(window.listViewFiles.Items);
            Assert.Empty(ModelFiles());
            // These extensions, in this order, are what the dialog filters are built from for the
            // Jupiter Ace.
            Assert.Equal(new[] { "TAP", "JUP", "DIC", "BYT" }, window.model_.FileExtensions());
        }

        [Fact]
        public void ListsAZX80ProgramLoadedFromALowerCasePath()
        {
            string path = files.Write("game.o", TestFiles.ZX80Program(45, 1));
            Load(path);

            ListViewItem row = Assert.Single(window.listViewFiles.Items.Cast<ListViewItem>());
            // The name comes from the path "game.o" in capitals. VARS is 16384 + 45 - 1 = 16428,
            // as TestFiles sets it.
            Assert.Equal("GAME", row.Text);
            Assert.Equal("PROGRAM (SIZE=45, VARS=16428)", row.SubItems[1].Text);
            Assert.Equal(path, row.SubItems[2].Text);
            Assert.Equal(6, row.Font.Size);

            // The ZX80 font is added once, not again for each file
            int fontFiles = TestFiles.FontFiles();
            Load(path);
            Assert.Equal(fontFiles, TestFiles.FontFiles());
        }

        [Fact]
        public void SavesZX80ProgramsAsATzxThatLoadsBack()
        {
            byte[] first = TestFiles.ZX80Program(45, 1);
            byte[] second = TestFiles.ZX80Program(60, 2);
            Load(files.Write("game.o", first), files.Write("other.80", second));

            // With nothing selected, SaveFiles saves both rows in list order.
            window.SaveFiles(files.PathOf("both.tzx"));
            List<ZXFile> loaded = LoadBack("both.tzx");
            Assert.Equal(new[] { first, second }, loaded.Select(file => file.Data.ToArray()));
            // Both files come back named after the saved file, BOTH, not after their sources.
            Assert.All(loaded, file => Assert.Equal("BOTH", file.EmbeddedFileNameAsAscii));
        }

        [Theory]
        [InlineData("saved.p81")]
        [InlineData("saved.t81")]
        [InlineData("saved.tzx")]
        public void SavesAZX81ProgramLoadedFromAPWithItsName(string savedName)
        {
            window.radioButtonZX81.PerformClick();
            byte[] image = TestFiles.ZX81Program(130, 3);
            Load(files.Write("game.p", image));
            Assert.Equal("GAME", window.listViewFiles.Items[0].Text);

            window.SaveFiles(files.PathOf(savedName));
            ZXFile loaded = Assert.Single(LoadBack(savedName));
            // The name taken from the .p path must survive each of the three formats.
            Assert.Equal("GAME", loaded.EmbeddedFileNameAsAscii);
            Assert.Equal(image, loaded.Data);
        }

        [Fact]
        public void SavesZXSpectrumFilesFromATapAsATzxThatLoadsBack()
        {
            window.radioButtonZXSpectrum.PerformClick();
            byte[] tape = TestFiles.ZXSpectrumTape(0, "loader", new byte[] { 1, 2, 3 })
                .Concat(TestFiles.ZXSpectrumTape(3, "screen", new byte[] { 4, 5 })).ToArray();
            // The .tap is made read-only, so the load must open it for reading only.
            Load(files.ReadOnly(files.Write("two.tap", tape)));
            List<ZXFile> original = Rows();

            window.SaveFiles(files.PathOf("two.tzx"));
            List<ZXFile> loaded = LoadBack("two.tzx");
            Assert.Equal(original.Select(file => file.Header), loaded.Select(file => file.Header));
            Assert.Equal(original.Select(file => file.Data), loaded.Select(file => file.Data));
            Assert.Equal(new[] { "loader", "screen" }, loaded.Select(file => file.EmbeddedFileNameAsAscii));
            // Type 3 is neither 0, 1 nor 2, so DetermineFileDetails names it Bytes.
            Assert.Equal(new[] { "Program (Size=3)", "Bytes (Size=2)" }, loaded.Select(file => file.Type));
        }

        [Fact]
        public void SavesAJupiterAceDictionaryAndBytesFileAsATapThatLoadsBack()
        {
            window.radioButtonJupiterAce.PerformClick();
            Load(files.Write("words.dic", TestFiles.JupiterAceTape(0, "words", new byte[] { 1, 2, 3 })),
                 files.Write("screen.byt", TestFiles.JupiterAceTape(32, "screen", new byte[] { 4, 5 })));
            // Jupiter Ace names are padded to ten characters, hence the Trim.
            Assert.Equal(new[] { "words", "screen" }, Rows().Select(file => file.EmbeddedFileName.Trim()));
            List<ZXFile> original = Rows();
            int fontFiles = TestFiles.FontFiles();

            window.SaveFiles(files.PathOf("both.tap"));
            List<ZXFile> loaded = LoadBack("both.tap");
            // Saving and loading back must not leave font temporary files beyond those counted
            // before.
            Assert.Equal(fontFiles, TestFiles.FontFiles());
            Assert.Equal(original.Select(file => file.Header), loaded.Select(file => file.Header));
            Assert.Equal(original.Select(file => file.Data), loaded.Select(file => file.Data));
        }

        [Fact]
        public void RenamesAJupiterAceDictionaryThatSavesUnderItsNewName()
        {
            window.radioButtonJupiterAce.PerformClick();
            Load(files.Write("words.dic", TestFiles.JupiterAceTape(0, "words", new byte[] { 1, 2, 3 })));
            Select(0);
            // Selecting a row raises SelectedIndexChanged, which sets MaxLength from the file's
            // limit.
            Assert.Equal(10, window.textBoxName.MaxLength);

            window.textBoxName.Text = "renamed";
            window.buttonRename.PerformClick();
            Assert.Equal("renamed", window.listViewFiles.Items[0].Text.Trim());

            window.SaveFiles(files.PathOf("renamed.dic"));
            Assert.Equal("renamed", Assert.Single(LoadBack("renamed.dic")).EmbeddedFileNameAsAscii);
        }

        [Fact]
        public void ASaveWithNothingInTheListShowsWhyAndTheWindowGoesOn()
        {
            string path = files.PathOf("none.o");
            // With nothing loaded, the ZX80 save throws. SaveFiles catches it, and the timer
            // records the message box text.
            window.SaveFiles(path);
            Assert.StartsWith("Could not save " + path + ": ", Assert.Single(messages));
            // The messages are cleared so Dispose does not count the expected message.
            messages.Clear();

            byte[] image = TestFiles.ZX80Program(45, 1);
            Load(files.Write("game.o", image));
            window.SaveFiles(files.PathOf("saved.o"));
            // The window still saves normally after the failed save.
            Assert.Equal(image, Assert.Single(LoadBack("saved.o")).Data);
        }

        [Fact]
        public void RemovesReordersAndClearsTheFilesInTheModelAndTheList()
        {
            Load(files.Write("a.o", TestFiles.ZX80Program(45, 1)),
                 files.Write("b.o", TestFiles.ZX80Program(45, 2)),
                 files.Write("c.o", TestFiles.ZX80Program(45, 3)));

            // Moving row 0 down turns A,B,C into B,A,C. After each step the model's list must
            // match the rows in order.
            Select(0);
            window.buttonMoveDown.PerformClick();
            Assert.Equal(new[] { "B", "A", "C" }, Rows().Select(file => file.EmbeddedFileName));
            Assert.Equal(Rows(), ModelFiles());

            Select(2);
            window.buttonMoveUp.PerformClick();
            Assert.Equal(new[] { "B", "C", "A" }, Rows().Select(file => file.EmbeddedFileName));
            Assert.Equal(Rows(), ModelFiles());

            Select(0);
            // Removing row 0 of B,C,A leaves C,A in both the list and the model.
            window.buttonRemove.PerformClick();
            Assert.Equal(new[] { "C", "A" }, Rows().Select(file => file.EmbeddedFileName));
            Assert.Equal(Rows(), ModelFiles());

            window.buttonClear.PerformClick();
            Assert.Empty(Rows());
            Assert.Empty(ModelFiles());
        }
    }
}
