using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZXFileConverter
{
    /// <summary>
    /// Class to represent all ZX file types
    /// </summary>
    public class ZXFile
    {
        /// <summary>
        /// Gets/sets the header bytes for the file
        /// </summary>
        public List<byte> Header { get; set; }

        /// <summary>
        /// Gets/sets the data (body) bytes for the file
        /// </summary>
        public List<byte> Data { get; set; }

        /// <summary>
        /// Gets/sets the number of surplus bytes left in the source file
        /// </summary>
        public int NumberOfSurplusBytes { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ZXFile()
        {
            // Header and Data stay null until a loader sets them; the save methods check Data for
            // null before writing.
            Header = null;
            Data = null;
            embeddedFileName_ = null;
            pcFileName_ = "";
            type_ = "";
            NumberOfSurplusBytes = 0;
        }

        /// <summary>
        /// Gets the type of ZX file eg "Dictionary" or "ZX80 Program"
        /// </summary>
        public string Type
        {
            get { return type_; }
            protected set { type_ = value; }
        }

        /// <summary>
        /// Gets or sets the embedded file name for the ZX file.  This is
        /// the name the user gave to the file on the ZX Computer
        /// </summary>
        public List<byte> EmbeddedFileNameBytes
        {
            get { return embeddedFileName_;  }
            set { embeddedFileName_ = value; }
        }

        /// <summary>
        /// Returns the embedded file name of the ZX file in a format
        /// the user understands
        /// </summary>
        public virtual string EmbeddedFileName
        {
            // The base class has no character set, so reading gives an empty string and setting
            // only clears the stored bytes. Subclasses override both.
            get { return ""; }
            set { embeddedFileName_ = null; }
        }

        /// <summary>
        /// Gets the maximum number of characters in the file name.  This is
        /// computer dependant.
        /// </summary>
        public virtual int MaxFileNameLength
        {
            // Without a machine-specific limit, 255 characters are allowed.
            get { return 255; }
        }

        /// <summary>
        /// Gets and sets the file name in ASCII format
        /// </summary>
        public virtual string EmbeddedFileNameAsAscii
        {
            // As with EmbeddedFileName, setting this on the base class only clears the name bytes.
            get { return ""; }
            set { embeddedFileName_ = null; }
        }

        /// <summary>
        /// Gets or sets the PC file name for the ZX file.  This file name 
        /// should exist on disk for a file.  For an array of ZX files,
        /// the file name can be for any one of the files
        /// (assuming they all came from the same disk file).
        /// </summary>
        public string PCFileName
        {
            get { return pcFileName_;  }
            set { pcFileName_ = value; }
        }

        /// <summary>
        /// Gets the font to use when displaying the embedded file name
        /// </summary>
        /// <returns>The font to use</returns>
        public virtual Font FileNameFont
        {
            // A new Font is created on every read, and the caller owns it.
            get { return new Font("Courier New", 10, FontStyle.Regular);  }
        }

        /// <summary>
        /// Contains the embedded file name bytes
        /// </summary>
        private List<byte> embeddedFileName_;

        /// <summary>
        /// Contains the PC file name
        /// </summary>
        private string pcFileName_;

        /// <summary>
        /// Contains the type description of the file
        /// </summary>
        private string type_;
    }
}
