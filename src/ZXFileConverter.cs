/*
 * Keeps a list view and the model's file list in the same order while passing the user's commands
 * to the model, which is handed this window when it is built. Each row holds its ZXFile in Tag, so
 * selection, rename and save reach the object itself and not just its text. Remove and move change
 * the model first and then the list at the same index. Choosing a computer clears the model's
 * files before the model's computer is set. The load and save filters come from that computer's
 * extensions. SaveFiles picks the model's save method by computer and shows any exception in a
 * message box, so the window carries on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZXFileConverter
{
    /// <summary>
    /// The main window: lists the files the model holds for the chosen computer, one row a file
    /// in the model's order, and passes the user's commands to the model.
    /// </summary>
    public partial class ZXFileConverter : Form
    {
        internal readonly ZXFileConverterModel model_;

        public ZXFileConverter()
        {
            InitializeComponent();
            // The model is made after InitializeComponent, so the controls already exist when it
            // receives the window.
            model_ = new ZXFileConverterModel(this);
        }

        public void ClearList()
        {
            listViewFiles.Items.Clear();
        }

        public void AppendToList(List<ZXFile> zxFiles)
        {
            foreach (ZXFile zxFile in zxFiles)
            {
                // The row's text is the embedded name, and the two sub-items that follow are the
                // type and the PC path, in that column order.
                ListViewItem item = new ListViewItem(zxFile.EmbeddedFileName);
                // Only the name is drawn in the computer's font. Mono's libgdiplus draws no
                // glyphs from a private font collection, so the name takes the font of the same
                // family and size by name.
                item.UseItemStyleForSubItems = false;
                // The font from FileNameFont is disposed at the end of this block, so the row
                // keeps only a new Font made from its family name and size.
                using (Font fileNameFont = zxFile.FileNameFont)
                {
                    item.Font = new Font(fileNameFont.FontFamily.Name, fileNameFont.Size);
                }
                // Sub-items are given the list's own colours and font because
                // UseItemStyleForSubItems is false and the item's font is the computer's font.
                item.SubItems.Add(zxFile.Type, listViewFiles.ForeColor, listViewFiles.BackColor, listViewFiles.Font);
                item.SubItems.Add(zxFile.PCFileName, listViewFiles.ForeColor, listViewFiles.BackColor, listViewFiles.Font);
                // Tag is how the selection, rename and save handlers get back to the ZXFile, and
                // the tests read rows through it too.
                item.Tag = zxFile;
                listViewFiles.Items.Add(item);
            }
        }

        internal void DisplayUnsupportedFile(string computerName, string filePath, string message)
        {
            MessageBox.Show(this, filePath + " is not a supported " + computerName + " file: " + message,
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        internal void DisplayErrorNumberWarning(ZX80File zx80File)
        {
            MessageBox.Show(this, zx80File.PCFileName + " was saved with error number " + zx80File.ErrorNumber,
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        internal void DisplaySurplusBytesWarning(ZX81File zx81File)
        {
            MessageBox.Show(this, zx81File.PCFileName + " has " + zx81File.NumberOfSurplusBytes + " surplus bytes after the program",
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        internal void DisplayVersionNumberWarning(ZX81File zx81File)
        {
            MessageBox.Show(this, zx81File.PCFileName + " has version number " + zx81File.VersionNumber,
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// The event fires both for the button being unchecked and for the one being checked, and
        /// only the checked one acts, so one choice clears the files once.
        /// </summary>
        private void radioButtonComputer_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;
            if (!radioButton.Checked)
            {
                return;
            }
            // Files are cleared before the computer changes, so none of the old computer's files
            // stay under the new one.
            model_.ClearFiles();
            // Any button not matched here selects the ZX80.
            if (radioButton == radioButtonZX81)
                model_.Computer = ZXFileConverterModel.ComputerType.ZX81;
            else if (radioButton == radioButtonZXSpectrum)
                model_.Computer = ZXFileConverterModel.ComputerType.ZX_SPECTRUM;
            else if (radioButton == radioButtonJupiterAce)
                model_.Computer = ZXFileConverterModel.ComputerType.JUPITER_ACE;
            else
                model_.Computer = ZXFileConverterModel.ComputerType.ZX80;
        }

        /// <summary>
        /// One filter entry an extension of the current computer, in either case
        /// </summary>
        private string FileFilter()
        {
            List<string> filters = new List<string>();
            foreach (string extension in model_.FileExtensions())
            {
                // For the extension "TAP" this gives "TAP files (*.TAP)|*.TAP;*.tap". The entries
                // are joined with '|' into one dialog filter.
                filters.Add(extension + " files (*." + extension + ")|*." + extension + ";*." + extension.ToLower());
            }
            return string.Join("|", filters);
        }

        private void buttonLoad_Click(object sender, EventArgs e)
        {
            // Only the load filter adds an all-files entry. The save filter in buttonSave_Click
            // offers just the computer's extensions.
            openFileDialog.Filter = FileFilter() + "|All files (*.*)|*.*";
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    // Every chosen path goes to the model in one call, and any exception that
                    // escapes it is reported below.
                    model_.LoadFiles(openFileDialog.FileNames);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Could not load the files: " + ex.Message,
                                    Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            // The loop walks backwards so that removing a row does not shift the rows still to be
            // checked. For example, with rows 0 and 2 selected, row 2 goes first and then row 0,
            // and the model and the list lose the same index each time.
            for (int index = listViewFiles.Items.Count - 1; index >= 0; index--)
            {
                if (listViewFiles.Items[index].Selected)
                {
                    model_.RemoveFile(index);
                    listViewFiles.Items.RemoveAt(index);
                }
            }
        }

        private void buttonMoveUp_Click(object sender, EventArgs e)
        {
            MoveSelectedFile(-1);
        }

        private void buttonMoveDown_Click(object sender, EventArgs e)
        {
            MoveSelectedFile(1);
        }

        private void MoveSelectedFile(int offset)
        {
            // Only the first selected row moves.
            if (listViewFiles.SelectedIndices.Count == 0)
            {
                return;
            }
            int fromIndex = listViewFiles.SelectedIndices[0];
            int toIndex = fromIndex + offset;
            // Moving the first row up or the last row down does nothing. For example, an offset of
            // -1 at index 0 gives -1.
            if (toIndex < 0 || toIndex >= listViewFiles.Items.Count)
            {
                return;
            }
            // The model moves first, then the list item is taken out and put back at toIndex. With
            // offsets of ±1 this matches the model. For example, moving row 0 of A,B,C down gives
            // B,A,C, and moving row 2 of that up gives B,C,A.
            model_.MoveFile(fromIndex, toIndex);
            ListViewItem item = listViewFiles.Items[fromIndex];
            listViewFiles.Items.RemoveAt(fromIndex);
            listViewFiles.Items.Insert(toIndex, item);
            // Selecting the row again after it is reinserted lets repeated clicks keep moving the
            // same file.
            item.Selected = true;
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            // Both the model and the list are cleared here.
            model_.ClearFiles();
            ClearList();
        }

        private void listViewFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With nothing selected, the name box keeps its last text. MaxLength follows the
            // selected file's limit, which is 10 for a ZX Spectrum file.
            if (listViewFiles.SelectedItems.Count > 0)
            {
                ZXFile zxFile = (ZXFile)listViewFiles.SelectedItems[0].Tag;
                textBoxName.MaxLength = zxFile.MaxFileNameLength;
                textBoxName.Text = zxFile.EmbeddedFileNameAsAscii;
            }
        }

        private void buttonRename_Click(object sender, EventArgs e)
        {
            if (listViewFiles.SelectedItems.Count == 0)
            {
                return;
            }
            ListViewItem item = listViewFiles.SelectedItems[0];
            ZXFile zxFile = (ZXFile)item.Tag;
            // The setter may cut the text to the name limit and convert it, so the row shows the
            // name as read back, not the typed text.
            zxFile.EmbeddedFileNameAsAscii = textBoxName.Text;
            item.Text = zxFile.EmbeddedFileName;
        }

        private void checkBoxWarnIfSurplusBytes_CheckedChanged(object sender, EventArgs e)
        {
            model_.WarnIfSurplusBytes = checkBoxWarnIfSurplusBytes.Checked;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            saveFileDialog.Filter = FileFilter();
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                SaveFiles(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Saves the selected files in list order, or all of them when none is selected
        /// </summary>
        internal void SaveFiles(string filePath)
        {
            // Files are taken from the rows' Tags, so the save follows the list's order and
            // selection.
            List<ZXFile> zxFiles = new List<ZXFile>();
            foreach (ListViewItem item in listViewFiles.Items)
            {
                // If any row is selected, only the selected rows are saved; if none is, every row
                // is.
                if (item.Selected || listViewFiles.SelectedItems.Count == 0)
                {
                    zxFiles.Add((ZXFile)item.Tag);
                }
            }
            try
            {
                switch (model_.Computer)
                {
                    case ZXFileConverterModel.ComputerType.ZX80:
                        model_.SaveZX80Files(filePath, zxFiles);
                        break;

                    case ZXFileConverterModel.ComputerType.ZX81:
                        model_.SaveZX81Files(filePath, zxFiles);
                        break;

                    case ZXFileConverterModel.ComputerType.ZX_SPECTRUM:
                        model_.SaveZXSpectrumFiles(filePath, zxFiles);
                        break;

                    case ZXFileConverterModel.ComputerType.JUPITER_ACE:
                        model_.SaveJupiterAceFiles(filePath, zxFiles);
                        break;
                }
            }
            catch (Exception ex)
            {
                // An empty list also ends here. The tests expect a message that starts with "Could
                // not save " and the path, and the window goes on working.
                MessageBox.Show(this, "Could not save " + filePath + ": " + ex.Message,
                                Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
