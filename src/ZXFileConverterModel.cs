/*
 * Holds the state behind the converter window: the selected computer type, the ordered list of
 * loaded files and the surplus-bytes warning setting. Loading sends each path to the reader for
 * the current computer, chosen by its upper-cased extension. It appends the results to both the
 * list and the UI, and turns any ApplicationException from a reader into a UI message so the other
 * paths still load. Saving takes a separate call per computer and picks the writer by the target
 * extension. Single-program formats write only the first file of the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ZXFileConverter
{
    public class ZXFileConverterModel
    {
        private ComputerType computer_;
        private ZXFileConverter ui_;
        /// <summary>
        /// This list is kept in the same order as the UI list: LoadFiles appends the same files to
        /// both, and RemoveFile and MoveFile take positions in it.
        /// </summary>
        private List<ZXFile> zxFiles_;
        /// <summary>
        /// This is read only when ZX81 files are loaded and is false until set.
        /// </summary>
        private bool warnIfSurplusBytes_;
        /// <summary>
        /// Lists the extensions offered for the current computer, those its loader switches take.
        /// </summary>
        private readonly string[] zx80FileExtensions_ = { "O", "80", "T81", "TZX" };
        /// <summary>
        /// The entries have no leading dot, unlike the extension strings the load and save switches
        /// compare against.
        /// </summary>
        private readonly string[] zx81FileExtensions_ = { "P", "81", "P81", "T81", "TZX" };
        private readonly string[] zxSpectrumFileExtensions_ = { "TAP", "TZX" };
        private readonly string[] jupiterAceFileExtensions_ = { "TAP", "JUP", "DIC", "BYT" };
        private Dictionary<string, ZXFile> zx80Files_ = new Dictionary<string, ZXFile>();
        private Dictionary<string, ZXFile> zx81Files_ = new Dictionary<string, ZXFile>();
        private Dictionary<string, ZXFile> zxSpectrumFiles_ = new Dictionary<string, ZXFile>();
        private Dictionary<string, ZXFile> jupiterAceFiles_ = new Dictionary<string, ZXFile>();
        
        public enum ComputerType { ZX80, ZX81, ZX_SPECTRUM,  JUPITER_ACE };
        
        public ZXFileConverterModel(ZXFileConverter ui)
        {
            // ui_ must be assigned before Computer is set, because the setter calls ui_.ClearList
            // through InitialiseControls.
            ui_ = ui;
            Computer = ComputerType.ZX80;
            zxFiles_ = new List<ZXFile>();
        }

        public ComputerType Computer
        {
            get
            {
                return computer_;
            }

            set
            {
                computer_ = value;
                // Every assignment clears the UI list, even when the value is unchanged; zxFiles_
                // itself is not cleared here.
                InitialiseControls();
            }
        }

        private void InitialiseControls()
        {
            ui_.ClearList();
        }

        public void RemoveFile(int index)
        {
            // Files after index shift down by one, as they do in the UI list.
            zxFiles_.RemoveAt(index);
        }

        public void MoveFile(int fromIndex, int toIndex)
        {
            // The file is removed before it is inserted, so toIndex counts positions in the
            // shortened list: moving index 0 to 2 in A, B, C gives B, C, A.
            ZXFile zxFile = zxFiles_[fromIndex];
            zxFiles_.RemoveAt(fromIndex);
            zxFiles_.Insert(toIndex, zxFile);
        }

        public string[] FileExtensions()
        {
            string[] extensions = null;

            // This returns the field array itself rather than a copy, and null if computer_ holds
            // a value outside the four cases.
            switch (computer_)
            {
                case ComputerType.ZX80:
                    extensions = zx80FileExtensions_;
                    break;

                case ComputerType.ZX81:
                    extensions = zx81FileExtensions_;
                    break;

                case ComputerType.ZX_SPECTRUM:
                    extensions = zxSpectrumFileExtensions_;
                    break;

                case ComputerType.JUPITER_ACE:
                    extensions = jupiterAceFileExtensions_;
                    break;
            }

            return extensions;
        }

        public void ClearFiles()
        {
            // Only the model's list is emptied; the UI list is not touched here.
            zxFiles_.Clear();
        }

        /// <summary>
        /// Paths are passed on unchanged, as file names are case-sensitive on some systems; the
        /// extension switches upper-case only the extension. The UI is sent
        /// only the newly loaded files, so it stays in step with zxFiles_ by appending.
        /// </summary>
        public void LoadFiles(string[] filePaths)
        {
            // Files from every path are gathered first and added once, so the UI receives one
            // batch in the same order as zxFiles_.
            List<ZXFile> loadedFiles = new List<ZXFile>();
            foreach (string filePath in filePaths)
            {
                loadedFiles.AddRange(LoadFile(filePath));
            }
            zxFiles_.AddRange(loadedFiles);

            ui_.AppendToList(loadedFiles);
        }

        private List<ZXFile> LoadFile(string filePath)
        {
            List<ZXFile> files = new List<ZXFile>();
            // Only ApplicationException is caught. It is reported with the computer name and path,
            // and the empty list is returned, so one bad file does not stop the rest of the batch.
            try
            {
                switch (computer_)
                {
                    case ComputerType.ZX80:
                        files = LoadZX80File(filePath);
                        break;

                    case ComputerType.ZX81:
                        files = LoadZX81File(filePath);
                        break;

                    case ComputerType.ZX_SPECTRUM:
                        files = LoadZXSpectrumFile(filePath);
                        break;

                    case ComputerType.JUPITER_ACE:
                        files = LoadJupiterAceFile(filePath);
                        break;
                }
            }
            catch (ApplicationException ex)
            {
                ui_.DisplayUnsupportedFile(ComputerName(), filePath, ex.Message);
            }
            return files;
        }

        private string ComputerName()
        {
            // This is used only to label error messages and stays empty if computer_ is outside
            // the enum.
            string name = "";
            switch (computer_)
            {
                case ComputerType.ZX80:
                    name = "ZX80";

                    break;

                case ComputerType.ZX81:
                    name = "ZX81";

                    break;

                case ComputerType.ZX_SPECTRUM:
                    name = "ZX Spectrum";

                    break;

                case ComputerType.JUPITER_ACE:
                    name = "Jupiter Ace";

                    break;
            }
            return name;
        }

        private List<ZXFile> LoadZX80File(string filePath)
        {
            // ".o" and ".O" select the same case because the extension is upper-cased.
            string ext = Path.GetExtension(filePath).ToUpper();
            List<ZX80File> zx80Files = new List<ZX80File>();

            switch (ext)
            {
                case ".O":
                case ".80":
                    // A nameless program file gives exactly one program, while the tape formats
                    // can give several.
                    ZX80File zx80File = ZX80NamelessProgramFile.LoadFile(filePath);
                    zx80Files.Add(zx80File);
                    break;

                case ".T81":
                    zx80Files = ZX80TapeFile.LoadFile(filePath);
                    break;

                case ".TZX":
                    zx80Files = ZX80ZXTapeFile.LoadFile(filePath);
                    break;

                default:
                    throw new ApplicationException("Unsupported ZX80 file");
            }

            List<ZXFile> zxFiles = new List<ZXFile>();
            foreach (ZX80File zx80File in zx80Files)
            {
                zxFiles.Add(zx80File);

                // A warning is shown for each program whose ErrorNumber is not 255, but the
                // program is still loaded.
                if (zx80File.ErrorNumber != 255)
                    ui_.DisplayErrorNumberWarning(zx80File);
            }

            return zxFiles;
        }

        private List<ZXFile> LoadZX81File(string filePath)
        {
            string ext = Path.GetExtension(filePath).ToUpper();
            List<ZX81File> zx81Files = new List<ZX81File>();

            switch (ext)
            {
                case ".P":
                case ".81":
                    zx81Files.Add(ZX81NamelessProgramFile.LoadFile(filePath));
                    break;

                case ".P81":
                    zx81Files.Add(ZX81NamedProgramFile.LoadFile(filePath));
                    break;

                case ".T81":
                    zx81Files = ZX81TapeFile.LoadFile(filePath);
                    break;

                case ".TZX":
                    zx81Files = ZX81ZXTapeFile.LoadFile(filePath);
                    break;

                default:
                    throw new ApplicationException("Unsupported ZX81 file");
            }

            List<ZXFile> zxFiles = new List<ZXFile>();
            foreach (ZX81File zx81File in zx81Files)
            {
                zxFiles.Add(zx81File);

                // The surplus warning depends on WarnIfSurplusBytes, while the version warning is
                // shown for any nonzero VersionNumber; neither stops the file being loaded.
                if (warnIfSurplusBytes_ && zx81File.NumberOfSurplusBytes != 0)
                    ui_.DisplaySurplusBytesWarning(zx81File);

                if (zx81File.VersionNumber != 0)
                    ui_.DisplayVersionNumberWarning(zx81File);
            }
            return zxFiles;
        }

        private List<ZXFile> LoadZXSpectrumFile(string filePath)
        {
            string ext = Path.GetExtension(filePath).ToUpper();
            List<ZXSpectrumFile> zxSpectrumFiles = new List<ZXSpectrumFile>();

            switch (ext)
            {
                case ".TAP":
                    zxSpectrumFiles = ZXSpectrumTapeFile.LoadFile(filePath);
                    break;

                case ".TZX":
                    zxSpectrumFiles = ZXSpectrumZXTapeFile.LoadFile(filePath);
                    break;

                default:
                    throw new ApplicationException("Unsupported ZX Spectrum file");
            }

            // The loop widens each element to ZXFile, since a List<ZXSpectrumFile> cannot be
            // returned as a List<ZXFile>.
            List<ZXFile> zxFiles = new List<ZXFile>();
            foreach (ZXSpectrumFile zxSpectrumFile in zxSpectrumFiles)
            {
                zxFiles.Add(zxSpectrumFile);
            }
            return zxFiles;
        }

        private List<ZXFile> LoadJupiterAceFile(string filePath)
        {
            string ext = Path.GetExtension(filePath).ToUpper();
            List<JupiterAceFile> jupiterAceFiles = new List<JupiterAceFile>();

            switch (ext)
            {
                case ".DIC":
                    // Every reader returns a list, even for single-file formats, so all cases
                    // share the conversion loop below.
                    jupiterAceFiles = JupiterAceDictionaryFile.LoadFile(filePath);
                    break;

                case ".BYT":
                    jupiterAceFiles = JupiterAceBytesFile.LoadFile(filePath);
                    break;

                case ".JUP":
                    jupiterAceFiles = JupiterAceJUPFile.LoadFile(filePath);
                    break;

                case ".TAP":
                    jupiterAceFiles = JupiterAceTapeFile.LoadFile(filePath);
                    break;

                default:
                    throw new ApplicationException("Unsupported Jupiter Ace file");
            }

            List<ZXFile> zxFiles = new List<ZXFile>();
            foreach (JupiterAceFile jupiterAceFile in jupiterAceFiles)
            {
                zxFiles.Add(jupiterAceFile);
            }
            return zxFiles;
        }

        public void SaveZX80Files(string filePath, List<ZXFile> zxFiles)
        {
            // The extension is upper-cased here, as in the load switches.
            string ext = Path.GetExtension(filePath).ToUpper();
            switch (ext)
            {
                case ".O":
                case ".80":
                    // Only the first file is written, and the list must hold at least one; the
                    // others are ignored.
                    ZX80NamelessProgramFile.SaveFile(filePath, zxFiles[0]);
                    return;

                case ".T81":
                    // Tape formats take the whole list in its current order, so MoveFile changes
                    // the order on tape.
                    ZX80TapeFile.SaveFile(filePath, zxFiles);
                    return;

                case ".TZX":
                    ZX80ZXTapeFile.SaveFile(filePath, zxFiles);
                    return;

                default:
                    // An unknown extension throws ApplicationException before anything is written.
                    throw new ApplicationException("Unsupported ZX80 file type");
            }
        }

        public void SaveZX81Files(string filePath, List<ZXFile> zxFiles)
        {
            string ext = Path.GetExtension(filePath).ToUpper();
            switch (ext)
            {
                case ".P":
                case ".81":
                    ZX81NamelessProgramFile.SaveFile(filePath, zxFiles[0]);
                    return;

                case ".P81":
                    // A named program file also holds one program, so only zxFiles[0] is passed.
                    ZX81NamedProgramFile.SaveFile(filePath, zxFiles[0]);
                    return;

                case ".T81":
                    ZX81TapeFile.SaveFile(filePath, zxFiles);
                    return;

                case ".TZX":
                    ZX81ZXTapeFile.SaveFile(filePath, zxFiles);
                    return;

                default:
                    throw new ApplicationException("Unsupported ZX81 file type");
            }
        }

        public void SaveZXSpectrumFiles(string filePath, List<ZXFile> zxFiles)
        {
            string ext = Path.GetExtension(filePath).ToUpper();
            switch (ext)
            {
                case ".TAP":
                    ZXSpectrumTapeFile.SaveFile(filePath, zxFiles);
                    return;

                case ".TZX":
                    ZXSpectrumZXTapeFile.SaveFile(filePath, zxFiles);
                    return;

                default:
                    throw new ApplicationException("Unsupported ZX Spectrum file type");
            }
        }

        public void SaveJupiterAceFiles(string filePath, List<ZXFile> zxFiles)
        {
            string ext = Path.GetExtension(filePath).ToUpper();
            switch (ext)
            {
                case ".TAP":
                    JupiterAceTapeFile.SaveFile(filePath, zxFiles);
                    return;

                case ".JUP":
                    JupiterAceJUPFile.SaveFile(filePath, zxFiles);
                    return;

                case ".DIC":
                    // Only zxFiles[0] is passed, and its header type must be dictionary, or
                    // JupiterAceDictionaryFile.SaveFile throws before writing.
                    JupiterAceDictionaryFile.SaveFile(filePath, zxFiles[0]);
                    return;

                case ".BYT":
                    JupiterAceBytesFile.SaveFile(filePath, zxFiles[0]);
                    return;

                default:
                    throw new ApplicationException("Unsupported Jupiter Ace file type");
            }
        }

        public bool WarnIfSurplusBytes
        {
            set
            {
                // The setter is write-only, and the value affects only files loaded after it is
                // set.
                warnIfSurplusBytes_ = value;
            }
        }
    }
}
