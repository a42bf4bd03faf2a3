namespace ZXFileConverter
{
    partial class ZXFileConverter
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxComputer = new System.Windows.Forms.GroupBox();
            this.radioButtonZX80 = new System.Windows.Forms.RadioButton();
            this.radioButtonZX81 = new System.Windows.Forms.RadioButton();
            this.radioButtonZXSpectrum = new System.Windows.Forms.RadioButton();
            this.radioButtonJupiterAce = new System.Windows.Forms.RadioButton();
            this.listViewFiles = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPCFile = new System.Windows.Forms.ColumnHeader();
            this.buttonLoad = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonMoveUp = new System.Windows.Forms.Button();
            this.buttonMoveDown = new System.Windows.Forms.Button();
            this.buttonClear = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.buttonRename = new System.Windows.Forms.Button();
            this.checkBoxWarnIfSurplusBytes = new System.Windows.Forms.CheckBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.groupBoxComputer.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxComputer
            // 
            this.groupBoxComputer.Controls.Add(this.radioButtonZX80);
            this.groupBoxComputer.Controls.Add(this.radioButtonZX81);
            this.groupBoxComputer.Controls.Add(this.radioButtonZXSpectrum);
            this.groupBoxComputer.Controls.Add(this.radioButtonJupiterAce);
            this.groupBoxComputer.Location = new System.Drawing.Point(12, 12);
            this.groupBoxComputer.Name = "groupBoxComputer";
            this.groupBoxComputer.Size = new System.Drawing.Size(520, 48);
            this.groupBoxComputer.TabIndex = 0;
            this.groupBoxComputer.TabStop = false;
            this.groupBoxComputer.Text = "Computer";
            // 
            // radioButtonZX80
            // 
            this.radioButtonZX80.Checked = true;
            this.radioButtonZX80.Location = new System.Drawing.Point(12, 18);
            this.radioButtonZX80.Name = "radioButtonZX80";
            this.radioButtonZX80.Size = new System.Drawing.Size(100, 24);
            this.radioButtonZX80.TabIndex = 0;
            this.radioButtonZX80.TabStop = true;
            this.radioButtonZX80.Text = "ZX80";
            this.radioButtonZX80.CheckedChanged += new System.EventHandler(this.radioButtonComputer_CheckedChanged);
            // 
            // radioButtonZX81
            // 
            this.radioButtonZX81.Location = new System.Drawing.Point(130, 18);
            this.radioButtonZX81.Name = "radioButtonZX81";
            this.radioButtonZX81.Size = new System.Drawing.Size(100, 24);
            this.radioButtonZX81.TabIndex = 1;
            this.radioButtonZX81.Text = "ZX81";
            this.radioButtonZX81.CheckedChanged += new System.EventHandler(this.radioButtonComputer_CheckedChanged);
            // 
            // radioButtonZXSpectrum
            // 
            this.radioButtonZXSpectrum.Location = new System.Drawing.Point(248, 18);
            this.radioButtonZXSpectrum.Name = "radioButtonZXSpectrum";
            this.radioButtonZXSpectrum.Size = new System.Drawing.Size(120, 24);
            this.radioButtonZXSpectrum.TabIndex = 2;
            this.radioButtonZXSpectrum.Text = "ZX Spectrum";
            this.radioButtonZXSpectrum.CheckedChanged += new System.EventHandler(this.radioButtonComputer_CheckedChanged);
            // 
            // radioButtonJupiterAce
            // 
            this.radioButtonJupiterAce.Location = new System.Drawing.Point(386, 18);
            this.radioButtonJupiterAce.Name = "radioButtonJupiterAce";
            this.radioButtonJupiterAce.Size = new System.Drawing.Size(120, 24);
            this.radioButtonJupiterAce.TabIndex = 3;
            this.radioButtonJupiterAce.Text = "Jupiter Ace";
            this.radioButtonJupiterAce.CheckedChanged += new System.EventHandler(this.radioButtonComputer_CheckedChanged);
            // 
            // listViewFiles
            // 
            this.listViewFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderType,
            this.columnHeaderPCFile});
            this.listViewFiles.FullRowSelect = true;
            this.listViewFiles.HideSelection = false;
            this.listViewFiles.Location = new System.Drawing.Point(12, 70);
            this.listViewFiles.Name = "listViewFiles";
            this.listViewFiles.Size = new System.Drawing.Size(520, 260);
            this.listViewFiles.TabIndex = 1;
            this.listViewFiles.UseCompatibleStateImageBehavior = false;
            this.listViewFiles.View = System.Windows.Forms.View.Details;
            this.listViewFiles.SelectedIndexChanged += new System.EventHandler(this.listViewFiles_SelectedIndexChanged);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Name";
            this.columnHeaderName.Width = 100;
            // 
            // columnHeaderType
            // 
            this.columnHeaderType.Text = "Type";
            this.columnHeaderType.Width = 220;
            // 
            // columnHeaderPCFile
            // 
            this.columnHeaderPCFile.Text = "PC File";
            this.columnHeaderPCFile.Width = 196;
            // 
            // buttonLoad
            // 
            this.buttonLoad.Location = new System.Drawing.Point(544, 70);
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.Size = new System.Drawing.Size(100, 28);
            this.buttonLoad.TabIndex = 2;
            this.buttonLoad.Text = "Load...";
            this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // buttonRemove
            // 
            this.buttonRemove.Location = new System.Drawing.Point(544, 106);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(100, 28);
            this.buttonRemove.TabIndex = 3;
            this.buttonRemove.Text = "Remove";
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // buttonMoveUp
            // 
            this.buttonMoveUp.Location = new System.Drawing.Point(544, 142);
            this.buttonMoveUp.Name = "buttonMoveUp";
            this.buttonMoveUp.Size = new System.Drawing.Size(100, 28);
            this.buttonMoveUp.TabIndex = 4;
            this.buttonMoveUp.Text = "Move up";
            this.buttonMoveUp.Click += new System.EventHandler(this.buttonMoveUp_Click);
            // 
            // buttonMoveDown
            // 
            this.buttonMoveDown.Location = new System.Drawing.Point(544, 178);
            this.buttonMoveDown.Name = "buttonMoveDown";
            this.buttonMoveDown.Size = new System.Drawing.Size(100, 28);
            this.buttonMoveDown.TabIndex = 5;
            this.buttonMoveDown.Text = "Move down";
            this.buttonMoveDown.Click += new System.EventHandler(this.buttonMoveDown_Click);
            // 
            // buttonClear
            // 
            this.buttonClear.Location = new System.Drawing.Point(544, 214);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(100, 28);
            this.buttonClear.TabIndex = 6;
            this.buttonClear.Text = "Clear";
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(544, 302);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(100, 28);
            this.buttonSave.TabIndex = 7;
            this.buttonSave.Text = "Save...";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(12, 342);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(200, 24);
            this.textBoxName.TabIndex = 8;
            // 
            // buttonRename
            // 
            this.buttonRename.Location = new System.Drawing.Point(220, 340);
            this.buttonRename.Name = "buttonRename";
            this.buttonRename.Size = new System.Drawing.Size(100, 28);
            this.buttonRename.TabIndex = 9;
            this.buttonRename.Text = "Rename";
            this.buttonRename.Click += new System.EventHandler(this.buttonRename_Click);
            // 
            // checkBoxWarnIfSurplusBytes
            // 
            this.checkBoxWarnIfSurplusBytes.Location = new System.Drawing.Point(340, 342);
            this.checkBoxWarnIfSurplusBytes.Name = "checkBoxWarnIfSurplusBytes";
            this.checkBoxWarnIfSurplusBytes.Size = new System.Drawing.Size(200, 24);
            this.checkBoxWarnIfSurplusBytes.TabIndex = 10;
            this.checkBoxWarnIfSurplusBytes.Text = "Warn if surplus bytes";
            this.checkBoxWarnIfSurplusBytes.CheckedChanged += new System.EventHandler(this.checkBoxWarnIfSurplusBytes_CheckedChanged);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.Title = "Load";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Title = "Save";
            // 
            // ZXFileConverter
            // 
            this.ClientSize = new System.Drawing.Size(656, 380);
            this.Controls.Add(this.groupBoxComputer);
            this.Controls.Add(this.listViewFiles);
            this.Controls.Add(this.buttonLoad);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonMoveUp);
            this.Controls.Add(this.buttonMoveDown);
            this.Controls.Add(this.buttonClear);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.buttonRename);
            this.Controls.Add(this.checkBoxWarnIfSurplusBytes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "ZXFileConverter";
            this.Text = "ZX File Converter";
            this.groupBoxComputer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.GroupBox groupBoxComputer;
        internal System.Windows.Forms.RadioButton radioButtonZX80;
        internal System.Windows.Forms.RadioButton radioButtonZX81;
        internal System.Windows.Forms.RadioButton radioButtonZXSpectrum;
        internal System.Windows.Forms.RadioButton radioButtonJupiterAce;
        internal System.Windows.Forms.ListView listViewFiles;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderType;
        private System.Windows.Forms.ColumnHeader columnHeaderPCFile;
        internal System.Windows.Forms.Button buttonLoad;
        internal System.Windows.Forms.Button buttonRemove;
        internal System.Windows.Forms.Button buttonMoveUp;
        internal System.Windows.Forms.Button buttonMoveDown;
        internal System.Windows.Forms.Button buttonClear;
        internal System.Windows.Forms.Button buttonSave;
        internal System.Windows.Forms.TextBox textBoxName;
        internal System.Windows.Forms.Button buttonRename;
        internal System.Windows.Forms.CheckBox checkBoxWarnIfSurplusBytes;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
    }
}
