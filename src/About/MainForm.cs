/*
 * The main window lets the user choose a folder, an archive file and a password on one of two
 * tabs, then start or cancel archiving or extraction. The screen state lives in currentState and
 * changes only through SetActionView, which enables or disables the inputs and turns the start
 * buttons into cancel buttons. The Save and Extract handlers call Action in the worker part of
 * this class. IsIdle looks at the worker thread rather than currentState, and it guards both
 * closing the form and the exit menu. If a file named debug exists in the current directory,
 * ArchiveManager's static log is turned on for the session, and closing the form closes it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.DirectoryServices;

using SecureArchiver;

namespace App.About
{
    /// <summary>
    /// メインウィンドウ
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// アプリケーション名
        /// </summary>
        public const string AppTitle = @"Extended Secure Archiver";
        /// <summary>
        /// 操作マニュアル(PDF)リンク
        /// </summary>
        public const string DocumentsUrl = @"http://www.sample-soft.example/esadocuments";

        // スレッド
        private Thread workerThread;

        /// <summary>
        /// Holds Idle, the enum's zero value, until ESAForm_Load sets it through SetActionView;
        /// Action reads it to choose between starting and cancelling.
        /// </summary>
        private FormState currentState;
        /// <summary>
        /// Idle accepts input. Running disables the inputs but keeps both buttons for cancelling.
        /// Locked disables only the two buttons while a start or cancel is pending.
        /// </summary>
        private enum FormState
        {
            Idle = 0,
            Running = 1,
            Locked = 2,
        }

        // フォーム中のコンポーネント
        IContainer components;

        // メインメニュー
        private MenuStrip MenuStrip_Main;
        // スプリットコントロール
        private SplitContainer SplitContainer_Main;

        // メインタブ
        public TabControl mainTab;
        // 圧縮タブ
        private TabPage TabPage_Archive;

        private Label Label_ArArchiveName;
        private Label Label_ArPassword;
        /// <summary>
        /// UpdateView moves the two archive-tab bars and the two extract-tab bars, and
        /// SetActionView(FormState.Idle) resets all four to 0.
        /// </summary>
        public ProgressBar archiveFileProgress;
        public ProgressBar archiveTotalProgress;
        private TextBox TextBox_ArPassword1;
        private TextBox TextBox_ArPassword2;
        private Button Button_Save;
        private Button Button_ArSelectArchive;
        private TextBox TextBox_ArArchiveName;
        private Label Label_ArTargetPath;
        private Button Button_ArSelectTarget;
        private TextBox TextBox_ArTargetPath;
        // 展開タブ
        private TabPage TabPage_Extract;

        private ProgressBar ProgressBar_ExBarTotal;
        public ProgressBar extractFileProgress;
        private Button Button_Extract;
        private Button Button_ExSelectTarget;
        private Button Button_ExSelectArchive;
        private Label Label_ExPassword;
        private Label Label_ExTargetPath;
        private Label Label_ExArchiveName;
        private TextBox TextBox_ExPassword;
        private TextBox TextBox_ExTargetPath;
        private TextBox TextBox_ExArchiveName;
        // 情報ボックス
        public TextBox infoBox;

        ToolStripMenuItem MenuFile;
        ToolStripMenuItem MenuEnd;

        ToolStripMenuItem MenuHelp;
        ToolStripMenuItem MenuVer;
        ToolStripMenuItem MenuMan;
        ToolStripMenuItem MenuLic;

        /// <summary>
        /// True before any run and after the last worker thread has reached Stopped; a worker
        /// thread that is still alive makes the form count as busy.
        /// </summary>
        public bool IsIdle
        {
            get
            {
                if (workerThread == null || workerThread.ThreadState == System.Threading.ThreadState.Stopped)
                {
                    return true;
                }
                return false;
            }
        }

        public MainForm()
        {
            // Creates the controls that the constructor body, ESAForm_Load and every SetActionView
            // call rely on.
            InitializeComponent();

            // debugファイルがあればログを出力する
            if (File.Exists(Path.Combine(Environment.CurrentDirectory, "debug")))
            {
                // loggingEnabled and LogWriter are static on ArchiveManager, so the setting chosen
                // here covers every manager created later and every WriteLog call made by the
                // handlers.
                ArchiveManager.loggingEnabled = true;
                // The file name is ESA plus a yyyyMMddHHmmss timestamp plus .txt, in the current
                // directory. It opens in append mode, so two starts within the same second write
                // to one file.
                ArchiveManager.LogWriter = new StreamWriter(Path.Combine(Environment.CurrentDirectory, "ESA" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt"), true);
                ArchiveManager.WriteLog("---");
                ArchiveManager.WriteLog("ESA Started");
            }
            else
            {
                ArchiveManager.loggingEnabled = false;
            }
        }

        /// <summary>
        /// 画面状態設定
        /// </summary>
        /// <param name="value"></param>
        private void SetActionView(FormState value)
        {
            // Stored before the controls change, so the Idle check in Action follows every call
            // made here.
            currentState = value;
            switch (value)
            {
                case FormState.Idle:
                    {
                        // Re-enables both buttons, which Locked disables, and puts back the start
                        // caption.
                        Button_Save.Enabled = true;
                        Button_Extract.Enabled = true;

                        Button_Save.Text = "開始";
                        Button_Extract.Text = "開始";

                        // 進捗バーの値を0にする
                        ProgressBar_ExBarTotal.Value = 0;
                        extractFileProgress.Value = 0;
                        archiveFileProgress.Value = 0;
                        archiveTotalProgress.Value = 0;

                        // 各コントロール処理
                        TextBox_ArTargetPath.Enabled = true;
                        Button_ArSelectTarget.Enabled = true;
                        TextBox_ArArchiveName.Enabled = true;
                        Button_ArSelectArchive.Enabled = true;
                        TextBox_ArPassword1.Enabled = true;
                        TextBox_ArPassword2.Enabled = true;

                        TextBox_ExArchiveName.Enabled = true;
                        Button_ExSelectArchive.Enabled = true;
                        TextBox_ExTargetPath.Enabled = true;
                        Button_ExSelectTarget.Enabled = true;

                        break;
                    }
                case FormState.Running:
                    {
                        // The buttons stay enabled so a click still reaches Action, which cancels
                        // because the state is no longer Idle.
                        Button_Save.Enabled = true;
                        Button_Extract.Enabled = true;

                        Button_Save.Text = "キャンセル";
                        Button_Extract.Text = "キャンセル";

                        // 各コントロール処理
                        TextBox_ArTargetPath.Enabled = false;
                        Button_ArSelectTarget.Enabled = false;
                        TextBox_ArArchiveName.Enabled = false;
                        Button_ArSelectArchive.Enabled = false;
                        TextBox_ArPassword1.Enabled = false;
                        TextBox_ArPassword2.Enabled = false;

                        TextBox_ExArchiveName.Enabled = false;
                        Button_ExSelectArchive.Enabled = false;
                        TextBox_ExTargetPath.Enabled = false;
                        Button_ExSelectTarget.Enabled = false;

                        break;
                    }
                case FormState.Locked:
                    {
                        // Only the buttons change; inputs and captions keep what the previous
                        // state set. For example, inputs disabled by Running stay disabled while a
                        // cancel waits for the worker.
                        Button_Save.Enabled = false;
                        Button_Extract.Enabled = false;
                        break;
                    }
            }
        }
        #region Event
        // 圧縮対象フォルダーを選択
        private void Button_ArSelectTarget_Click(object sender, EventArgs e)
        {
            // Opens at the user's Personal folder each time, not at the path already in the text
            // box; closing the dialog without OK leaves the text box unchanged.
            FolderBrowserDialog dialog = new FolderBrowserDialog();

            dialog.Description = "Selection Folder...";
            dialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            dialog.ShowNewFolderButton = true;

            //フォルダーダイアログを表示する
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    TextBox_ArTargetPath.Text = dialog.SelectedPath;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // Disposed whether the user confirmed or not.
            dialog.Dispose();
        }

        // 保存アーカイブを選択
        private void GetSaveFileName(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();

            dialog.Title = "Save Archive Name...";
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Fills the name box with the filter pattern. With AddExtension and filter 1 selected,
            // a name typed without an extension gets .esa added.
            dialog.FileName = "*.esa";
            dialog.Filter = "ESA File|*.esa|All Files|*.*";
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            dialog.ShowHelp = false;
            dialog.CreatePrompt = false;
            dialog.CheckPathExists = true;
            dialog.AddExtension = true;

            //ファイルダイアログを表示する
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                TextBox_ArArchiveName.Text = dialog.FileName;
            }

            dialog.Dispose();
        }

        //Saveボタン押下
        private void Button_Save_Click(object sender, EventArgs e)
        {
            // It starts or cancels only when both password boxes hold the same text; two empty
            // boxes also count as a match.
            if (TextBox_ArPassword1.Text == TextBox_ArPassword2.Text)
            {
                if (ArchiveManager.loggingEnabled) ArchiveManager.WriteLog("Click SaveButton");
                // true selects the archive tab's inputs in StartAction and its bars in UpdateView.
                Action(true);
            }
            else
            {
                if (ArchiveManager.loggingEnabled) ArchiveManager.WriteLog("Password Error");
                MessageBox.Show(this, "パスワードが一致しません", AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // 展開先フォルダーを選択
        private void ExtractionPathDialog(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();

            dialog.Description = "Selection Folder...";
            dialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            dialog.ShowNewFolderButton = true;

            //フォルダーダイアログを表示する
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    TextBox_ExTargetPath.Text = dialog.SelectedPath;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            dialog.Dispose();
        }

        // 展開アーカイブを選択
        private void GetOpenFileName(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            dialog.Title = "Extract Archive Name...";
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            dialog.FileName = "*.esa";
            dialog.Filter = "ESA File|*.esa|All Files|*.*";
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            dialog.ShowHelp = false;
            // CheckFileExists makes the dialog reject names that do not exist, so only an existing
            // file reaches the text box.
            dialog.CheckFileExists = true;
            dialog.CheckPathExists = true;
            dialog.AddExtension = true;

            //ファイルダイアログを表示する
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                TextBox_ExArchiveName.Text = dialog.FileName;
            }

            dialog.Dispose();
        }

        private void Button_Extract_Click(object sender, EventArgs e)
        {
            if (ArchiveManager.loggingEnabled) ArchiveManager.WriteLog("Click ExtractButton");
            // Extraction has a single password box, so no match check comes before Action(false),
            // unlike Save.
            Action(false);
        }

        /// <summary>
        /// Enables the inputs, sets the start captions and zeroes the bars before the user first
        /// sees the form.
        /// </summary>
        private void ESAForm_Load(object sender, EventArgs e)
        {
            // アイドル状態
            SetActionView(FormState.Idle);
        }

        private void ESAForm_Closing(object sender, FormClosingEventArgs e)
        {
            // 実行中でなければ終了
            if (this.IsIdle)
            {
                if (ArchiveManager.loggingEnabled)
                {
                    // ログを閉じる
                    ArchiveManager.WriteLog("ESA Ended");
                    ArchiveManager.WriteLog("---");
                    // Closed only when the constructor opened it, since loggingEnabled is set
                    // there and nowhere else in this form.
                    ArchiveManager.LogWriter.Close();
                }
            }
            else
            {
                MessageBox.Show(this, "現在実行中です", AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Setting Cancel keeps the form open while the worker thread is still alive; this
                // covers every close request, including Close from the exit menu.
                e.Cancel = true;
            }
        }

        private void 終了ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A busy form shows the warning here without starting a close; when idle, Close goes
            // through ESAForm_Closing, which checks IsIdle again.
            if (IsIdle)
            {
                Close();
            }
            else
            {
                MessageBox.Show(this, "現在実行中です", AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void バージョン情報ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // ダイアログの作成
            AboutForm aboutForm = new AboutForm();
            // ShowDialog blocks until the about box closes. A form shown modally is hidden rather
            // than disposed when it closes, so Dispose releases it here.
            aboutForm.ShowDialog();
            aboutForm.Dispose();
        }

        private void マニュアルToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show(this, "「操作マニュアル(PDF)」の表示のために\nサンプル・ソフトのホームページを表示しますか？", AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                // Opens DocumentsUrl after a Yes; the license item below opens the same address.
                Process.Start(DocumentsUrl);
            }
        }

        private void ライセンス規約ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show(this, "「ライセンス規約(PDF)」の表示のために\nサンプル・ソフトのホームページを表示しますか？", AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                Process.Start(DocumentsUrl);
            }
        }

        #endregion Event
    }
}
