namespace App.About
{
    using System.Windows.Forms;
    using System.Drawing;


    partial class MainForm
    {
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                // components holds designer-created non-control components; the controls are
                // disposed through the base class.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Form 設計コードです

        /// <summary>
        /// Layout is suspended at the start and resumed at the end, so each control is laid out
        /// once instead of after every property set.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.MenuStrip_Main = new System.Windows.Forms.MenuStrip();
            this.MenuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuEnd = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuVer = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuMan = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuLic = new System.Windows.Forms.ToolStripMenuItem();
            this.SplitContainer_Main = new System.Windows.Forms.SplitContainer();
            this.mainTab = new System.Windows.Forms.TabControl();
            this.TabPage_Archive = new System.Windows.Forms.TabPage();
            this.Label_ArPassword = new System.Windows.Forms.Label();
            this.Label_ArArchiveName = new System.Windows.Forms.Label();
            this.archiveFileProgress = new System.Windows.Forms.ProgressBar();
            this.archiveTotalProgress = new System.Windows.Forms.ProgressBar();
            this.TextBox_ArPassword2 = new System.Windows.Forms.TextBox();
            this.TextBox_ArPassword1 = new System.Windows.Forms.TextBox();
            this.Button_Save = new System.Windows.Forms.Button();
            this.Button_ArSelectArchive = new System.Windows.Forms.Button();
            this.TextBox_ArArchiveName = new System.Windows.Forms.TextBox();
            this.Label_ArTargetPath = new System.Windows.Forms.Label();
            this.Button_ArSelectTarget = new System.Windows.Forms.Button();
            this.TextBox_ArTargetPath = new System.Windows.Forms.TextBox();
            this.TabPage_Extract = new System.Windows.Forms.TabPage();
            this.ProgressBar_ExBarTotal = new System.Windows.Forms.ProgressBar();
            this.extractFileProgress = new System.Windows.Forms.ProgressBar();
            this.Button_Extract = new System.Windows.Forms.Button();
            this.Button_ExSelectTarget = new System.Windows.Forms.Button();
            this.Button_ExSelectArchive = new System.Windows.Forms.Button();
            this.Label_ExPassword = new System.Windows.Forms.Label();
            this.Label_ExTargetPath = new System.Windows.Forms.Label();
            this.Label_ExArchiveName = new System.Windows.Forms.Label();
            this.TextBox_ExPassword = new System.Windows.Forms.TextBox();
            this.TextBox_ExTargetPath = new System.Windows.Forms.TextBox();
            this.TextBox_ExArchiveName = new System.Windows.Forms.TextBox();
            this.infoBox = new System.Windows.Forms.TextBox();
            this.MenuStrip_Main.SuspendLayout();
            this.SplitContainer_Main.Panel1.SuspendLayout();
            this.SplitContainer_Main.Panel2.SuspendLayout();
            this.SplitContainer_Main.SuspendLayout();
            this.mainTab.SuspendLayout();
            this.TabPage_Archive.SuspendLayout();
            this.TabPage_Extract.SuspendLayout();
            this.SuspendLayout();

            //
            // MenuStrip_Main
            //
            this.MenuStrip_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFile,
            this.MenuHelp});
            this.MenuStrip_Main.Location = new System.Drawing.Point(0, 0);
            this.MenuStrip_Main.Name = "menuStrip";
            this.MenuStrip_Main.Size = new System.Drawing.Size(484, 26);
            this.MenuStrip_Main.TabIndex = 5;
            this.MenuStrip_Main.Text = "menuStrip1";

            // 
            // MenuFile
            // 
            this.MenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuEnd});
            this.MenuFile.Name = "Menu_File";
            this.MenuFile.ShortcutKeyDisplayString = "F";
            this.MenuFile.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Alt)));
            this.MenuFile.Size = new System.Drawing.Size(85, 22);
            this.MenuFile.Text = "ファイル(&F)";
            // 
            // MenuEnd
            // 
            this.MenuEnd.Name = "Menu_End";
            this.MenuEnd.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
            this.MenuEnd.Size = new System.Drawing.Size(166, 22);
            this.MenuEnd.Text = "終了(&X)";
            this.MenuEnd.Click += new System.EventHandler(this.終了ToolStripMenuItem_Click);
            // 
            // MenuHelp
            // 
            this.MenuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuVer,
            this.MenuMan,
            this.MenuLic});
            this.MenuHelp.Name = "Menu_Help";
            this.MenuHelp.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.H | System.Windows.Forms.Keys.Alt)));
            this.MenuHelp.Size = new System.Drawing.Size(75, 22);
            this.MenuHelp.Text = "ヘルプ(&H)";
            // 
            // MenuVer
            // 
            this.MenuVer.Name = "Menu_Ver";
            this.MenuVer.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Alt)));
            this.MenuVer.Size = new System.Drawing.Size(202, 22);
            this.MenuVer.Text = "バージョン情報";
            this.MenuVer.Click += new System.EventHandler(this.バージョン情報ToolStripMenuItem_Click);
            // 
            // MenuMan
            // 
            this.MenuMan.Name = "Menu_Man";
            this.MenuMan.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.M | System.Windows.Forms.Keys.Alt)));
            this.MenuMan.Size = new System.Drawing.Size(202, 22);
            this.MenuMan.Text = "マニュアル";
            this.MenuMan.Click += new System.EventHandler(this.マニュアルToolStripMenuItem_Click);
            // 
            // MenuLic
            // 
            this.MenuLic.Name = "Menu_Lic";
            this.MenuLic.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.L | System.Windows.Forms.Keys.Alt)));
            this.MenuLic.Size = new System.Drawing.Size(202, 22);
            this.MenuLic.Text = "ライセンス規約";
            this.MenuLic.Click += new System.EventHandler(this.ライセンス規約ToolStripMenuItem_Click);

            // 
            // SplitContainer_Main
            // 
            this.SplitContainer_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainer_Main.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.SplitContainer_Main.Location = new System.Drawing.Point(0, 26);
            this.SplitContainer_Main.Name = "splitContainer";
            this.SplitContainer_Main.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SplitContainer_Main.Panel1
            // 
            this.SplitContainer_Main.Panel1.Controls.Add(this.mainTab);

            // 
            // SplitContainer_Main.Panel2
            // 
            this.SplitContainer_Main.Panel2.Controls.Add(this.infoBox);
            this.SplitContainer_Main.Size = new System.Drawing.Size(484, 436);
            this.SplitContainer_Main.SplitterDistance = 208;
            this.SplitContainer_Main.SplitterWidth = 1;
            this.SplitContainer_Main.TabIndex = 7;

            // 
            // mainTab
            // 
            this.mainTab.Controls.Add(this.TabPage_Archive);
            this.mainTab.Controls.Add(this.TabPage_Extract);

            this.mainTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTab.Location = new System.Drawing.Point(0, 0);
            this.mainTab.Name = "MainTab";
            this.mainTab.SelectedIndex = 0;
            this.mainTab.Size = new System.Drawing.Size(484, 208);
            this.mainTab.TabIndex = 4;
            // 
            // TabPage_Archive
            // 
            this.TabPage_Archive.Controls.Add(this.Label_ArPassword);
            this.TabPage_Archive.Controls.Add(this.Label_ArArchiveName);
            this.TabPage_Archive.Controls.Add(this.archiveFileProgress);
            this.TabPage_Archive.Controls.Add(this.archiveTotalProgress);
            this.TabPage_Archive.Controls.Add(this.TextBox_ArPassword2);
            this.TabPage_Archive.Controls.Add(this.TextBox_ArPassword1);
            this.TabPage_Archive.Controls.Add(this.Button_Save);
            this.TabPage_Archive.Controls.Add(this.Button_ArSelectArchive);
            this.TabPage_Archive.Controls.Add(this.TextBox_ArArchiveName);
            this.TabPage_Archive.Controls.Add(this.Label_ArTargetPath);
            this.TabPage_Archive.Controls.Add(this.Button_ArSelectTarget);
            this.TabPage_Archive.Controls.Add(this.TextBox_ArTargetPath);
            this.TabPage_Archive.Location = new System.Drawing.Point(4, 22);
            this.TabPage_Archive.Name = "TabArchive";
            this.TabPage_Archive.Padding = new System.Windows.Forms.Padding(3);
            this.TabPage_Archive.Size = new System.Drawing.Size(476, 182);
            this.TabPage_Archive.TabIndex = 0;
            this.TabPage_Archive.Text = "圧縮";
            this.TabPage_Archive.UseVisualStyleBackColor = true;
            // 
            // Label_ArPassword
            // 
            this.Label_ArPassword.AutoSize = true;
            this.Label_ArPassword.Location = new System.Drawing.Point(4, 89);
            this.Label_ArPassword.Name = "PasswordLabel";
            this.Label_ArPassword.Size = new System.Drawing.Size(52, 12);
            this.Label_ArPassword.TabIndex = 15;
            this.Label_ArPassword.Text = "パスワード";
            // 
            // Label_ArArchiveName
            // 
            this.Label_ArArchiveName.AutoSize = true;
            this.Label_ArArchiveName.Location = new System.Drawing.Point(3, 46);
            this.Label_ArArchiveName.Name = "ArArchiveNameLabel";
            this.Label_ArArchiveName.Size = new System.Drawing.Size(63, 12);
            this.Label_ArArchiveName.TabIndex = 14;
            this.Label_ArArchiveName.Text = "保存ファイル";

            // 
            // archiveFileProgress
            // 
            this.archiveFileProgress.Location = new System.Drawing.Point(8, 139);
            this.archiveFileProgress.Name = "ArBarFile";
            this.archiveFileProgress.Size = new System.Drawing.Size(463, 14);
            this.archiveFileProgress.TabIndex = 13;
            // 
            // archiveTotalProgress
            // 
            this.archiveTotalProgress.Location = new System.Drawing.Point(8, 159);
            this.archiveTotalProgress.Name = "ArBarTotal";
            this.archiveTotalProgress.Size = new System.Drawing.Size(463, 14);
            this.archiveTotalProgress.TabIndex = 12;

            // 
            // TextBox_ArPassword2
            // 
            this.TextBox_ArPassword2.Location = new System.Drawing.Point(64, 114);
            this.TextBox_ArPassword2.MaxLength = 16;
            this.TextBox_ArPassword2.Name = "ArPassword2Text";
            this.TextBox_ArPassword2.PasswordChar = '*';
            this.TextBox_ArPassword2.Size = new System.Drawing.Size(296, 19);
            this.TextBox_ArPassword2.TabIndex = 5;
            // 
            // TextBox_ArPassword1
            // 
            this.TextBox_ArPassword1.Location = new System.Drawing.Point(64, 89);
            this.TextBox_ArPassword1.MaxLength = 16;
            this.TextBox_ArPassword1.Name = "ArPassword1Text";
            this.TextBox_ArPassword1.PasswordChar = '*';
            this.TextBox_ArPassword1.Size = new System.Drawing.Size(296, 19);
            this.TextBox_ArPassword1.TabIndex = 4;
            // 
            // Button_Save
            // 
            this.Button_Save.Location = new System.Drawing.Point(396, 92);
            this.Button_Save.Name = "SaveButton";
            this.Button_Save.Size = new System.Drawing.Size(75, 23);
            this.Button_Save.TabIndex = 6;
            this.Button_Save.Text = "Save";
            this.Button_Save.UseVisualStyleBackColor = true;
            this.Button_Save.Click += new System.EventHandler(this.Button_Save_Click);
            // 
            // Button_ArSelectArchive
            // 
            this.Button_ArSelectArchive.Location = new System.Drawing.Point(440, 63);
            this.Button_ArSelectArchive.Name = "ArSelectArchiveButton";
            this.Button_ArSelectArchive.Size = new System.Drawing.Size(31, 23);
            this.Button_ArSelectArchive.TabIndex = 3;
            this.Button_ArSelectArchive.Text = "...";
            this.Button_ArSelectArchive.UseVisualStyleBackColor = true;
            this.Button_ArSelectArchive.Click += new System.EventHandler(this.GetSaveFileName);
            // 
            // TextBox_ArArchiveName
            // 
            this.TextBox_ArArchiveName.Location = new System.Drawing.Point(8, 63);
            this.TextBox_ArArchiveName.Name = "ArArchiveNameText";
            this.TextBox_ArArchiveName.Size = new System.Drawing.Size(428, 19);
            this.TextBox_ArArchiveName.TabIndex = 2;
            // 
            // Label_ArTargetPath
            // 
            this.Label_ArTargetPath.AutoSize = true;
            this.Label_ArTargetPath.Location = new System.Drawing.Point(6, 3);
            this.Label_ArTargetPath.Name = "ArTargetPathLabel";
            this.Label_ArTargetPath.Size = new System.Drawing.Size(74, 12);
            this.Label_ArTargetPath.TabIndex = 4;
            this.Label_ArTargetPath.Text = "圧縮フォルダー";
            // 
            // Button_ArSelectTarget
            // 
            this.Button_ArSelectTarget.Location = new System.Drawing.Point(440, 18);
            this.Button_ArSelectTarget.Name = "ArSelectTargetButton";
            this.Button_ArSelectTarget.Size = new System.Drawing.Size(31, 23);
            this.Button_ArSelectTarget.TabIndex = 1;
            this.Button_ArSelectTarget.Text = "...";
            this.Button_ArSelectTarget.Click += new System.EventHandler(this.Button_ArSelectTarget_Click);
            // 
            // TextBox_ArTargetPath
            // 
            this.TextBox_ArTargetPath.Location = new System.Drawing.Point(8, 18);
            this.TextBox_ArTargetPath.Name = "ArTargetPathText";
            this.TextBox_ArTargetPath.Size = new System.Drawing.Size(428, 19);
            this.TextBox_ArTargetPath.TabIndex = 0;
            // 
            // TabPage_Extract
            // 
            this.TabPage_Extract.Controls.Add(this.ProgressBar_ExBarTotal);
            this.TabPage_Extract.Controls.Add(this.extractFileProgress);
            this.TabPage_Extract.Controls.Add(this.Button_Extract);
            this.TabPage_Extract.Controls.Add(this.Button_ExSelectTarget);
            this.TabPage_Extract.Controls.Add(this.Button_ExSelectArchive);
            this.TabPage_Extract.Controls.Add(this.Label_ExPassword);
            
            this.TabPage_Extract.Controls.Add(this.Label_ExTargetPath);
            this.TabPage_Extract.Controls.Add(this.Label_ExArchiveName);
            this.TabPage_Extract.Controls.Add(this.TextBox_ExPassword);
            this.TabPage_Extract.Controls.Add(this.TextBox_ExTargetPath);
            this.TabPage_Extract.Controls.Add(this.TextBox_ExArchiveName);
            this.TabPage_Extract.Location = new System.Drawing.Point(4, 22);
            this.TabPage_Extract.Name = "TabExtract";
            this.TabPage_Extract.Padding = new System.Windows.Forms.Padding(3);
            this.TabPage_Extract.Size = new System.Drawing.Size(476, 182);
            this.TabPage_Extract.TabIndex = 1;
            this.TabPage_Extract.Text = "展開";
            this.TabPage_Extract.UseVisualStyleBackColor = true;
            // 
            // ProgressBar_ExBarTotal
            // 
            this.ProgressBar_ExBarTotal.Location = new System.Drawing.Point(8, 159);
            this.ProgressBar_ExBarTotal.Name = "ExBarTotal";
            this.ProgressBar_ExBarTotal.Size = new System.Drawing.Size(463, 14);
            this.ProgressBar_ExBarTotal.TabIndex = 10;
            // 
            // extractFileProgress
            // 
            this.extractFileProgress.Location = new System.Drawing.Point(8, 139);
            this.extractFileProgress.Name = "ExBarFile";
            this.extractFileProgress.Size = new System.Drawing.Size(463, 14);
            this.extractFileProgress.TabIndex = 9;
            // 
            // Button_Extract
            // 
            this.Button_Extract.Location = new System.Drawing.Point(396, 92);
            this.Button_Extract.Name = "ExtractButton";
            this.Button_Extract.Size = new System.Drawing.Size(75, 23);
            this.Button_Extract.TabIndex = 5;
            this.Button_Extract.Text = "Extract";
            this.Button_Extract.UseVisualStyleBackColor = true;
            this.Button_Extract.Click += new System.EventHandler(this.Button_Extract_Click);
            // 
            // Button_ExSelectTarget
            // 
            this.Button_ExSelectTarget.Location = new System.Drawing.Point(440, 63);
            this.Button_ExSelectTarget.Name = "ExSelectTargetButton";
            this.Button_ExSelectTarget.Size = new System.Drawing.Size(31, 23);
            this.Button_ExSelectTarget.TabIndex = 3;
            this.Button_ExSelectTarget.Text = "...";
            this.Button_ExSelectTarget.UseVisualStyleBackColor = true;
            this.Button_ExSelectTarget.Click += new System.EventHandler(this.ExtractionPathDialog);
            // 
            // Button_ExSelectArchive
            // 
            this.Button_ExSelectArchive.Location = new System.Drawing.Point(440, 18);
            this.Button_ExSelectArchive.Name = "ExSelectArchiveButton";
            this.Button_ExSelectArchive.Size = new System.Drawing.Size(31, 23);
            this.Button_ExSelectArchive.TabIndex = 1;
            this.Button_ExSelectArchive.Text = "...";
            this.Button_ExSelectArchive.UseVisualStyleBackColor = true;
            this.Button_ExSelectArchive.Click += new System.EventHandler(this.GetOpenFileName);
            // 
            // Label_ExPassword
            // 
            this.Label_ExPassword.AutoSize = true;
            this.Label_ExPassword.Location = new System.Drawing.Point(4, 89);
            this.Label_ExPassword.Name = "ExPasswordLabel";
            this.Label_ExPassword.Size = new System.Drawing.Size(52, 12);
            this.Label_ExPassword.TabIndex = 5;
            this.Label_ExPassword.Text = "パスワード";

            // 
            // Label_ExTargetPath
            // 
            this.Label_ExTargetPath.AutoSize = true;
            this.Label_ExTargetPath.Location = new System.Drawing.Point(3, 46);
            this.Label_ExTargetPath.Name = "ExTargetPathLabel";
            this.Label_ExTargetPath.Size = new System.Drawing.Size(86, 12);
            this.Label_ExTargetPath.TabIndex = 4;
            this.Label_ExTargetPath.Text = "展開先フォルダー";
            // 
            // Label_ExArchiveName
            // 
            this.Label_ExArchiveName.AutoSize = true;
            this.Label_ExArchiveName.Location = new System.Drawing.Point(6, 3);
            this.Label_ExArchiveName.Name = "ExArchiveNameLabel";
            this.Label_ExArchiveName.Size = new System.Drawing.Size(75, 12);
            this.Label_ExArchiveName.TabIndex = 3;
            this.Label_ExArchiveName.Text = "圧縮ファイル名";

            // 
            // TextBox_ExPassword
            // 
            this.TextBox_ExPassword.Location = new System.Drawing.Point(64, 89);
            this.TextBox_ExPassword.MaxLength = 16;
            this.TextBox_ExPassword.Name = "ExPasswordText";
            this.TextBox_ExPassword.PasswordChar = '*';
            this.TextBox_ExPassword.Size = new System.Drawing.Size(296, 19);
            this.TextBox_ExPassword.TabIndex = 4;
            // 
            // TextBox_ExTargetPath
            // 
            this.TextBox_ExTargetPath.Location = new System.Drawing.Point(8, 63);
            this.TextBox_ExTargetPath.Name = "ExTargetPathText";
            this.TextBox_ExTargetPath.Size = new System.Drawing.Size(428, 19);
            this.TextBox_ExTargetPath.TabIndex = 2;
            // 
            // TextBox_ExArchiveName
            // 
            this.TextBox_ExArchiveName.Location = new System.Drawing.Point(8, 18);
            this.TextBox_ExArchiveName.Name = "ExArchiveNameText";
            this.TextBox_ExArchiveName.Size = new System.Drawing.Size(428, 19);
            this.TextBox_ExArchiveName.TabIndex = 0;
            // 
            // infoBox
            // 
            this.infoBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoBox.Location = new System.Drawing.Point(0, 0);
            this.infoBox.Multiline = true;
            this.infoBox.Name = "InfoText";
            this.infoBox.ReadOnly = true;
            this.infoBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.infoBox.Size = new System.Drawing.Size(484, 227);
            this.infoBox.TabIndex = 0;
            this.infoBox.WordWrap = false;

            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 462);
            this.Controls.Add(this.SplitContainer_Main);
            this.Controls.Add(this.MenuStrip_Main);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.MenuStrip_Main;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 500);
            this.Name = "ESAForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Extended Secure Archiver";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ESAForm_Closing);
            this.Load += new System.EventHandler(this.ESAForm_Load);
            this.MenuStrip_Main.ResumeLayout(false);
            this.MenuStrip_Main.PerformLayout();
            this.SplitContainer_Main.Panel1.ResumeLayout(false);
            this.SplitContainer_Main.Panel2.ResumeLayout(false);
            this.SplitContainer_Main.Panel2.PerformLayout();
            this.SplitContainer_Main.ResumeLayout(false);
            this.mainTab.ResumeLayout(false);
            this.TabPage_Archive.ResumeLayout(false);
            this.TabPage_Archive.PerformLayout();
            this.TabPage_Extract.ResumeLayout(false);
            this.TabPage_Extract.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
