/*
 * Runs archiving or extraction on a background thread and sends every report back to the form's
 * thread. Action starts a run through StartAction when the form is idle; otherwise it cancels the
 * current run. StartAction reads the current tab's inputs on the form thread and validates them
 * with a new ArchiveManager, then passes both to RunInThread. The manager and RunInThread report
 * through ESAFormSub, which hands each report to UpdateView with Invoke. IsArchiving is set before
 * the thread starts. It chooses which manager method runs and which tab's progress bars UpdateView
 * moves.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security;

using SecureArchiver;

namespace App.About
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// A new instance replaces this on each start, and Cancel calls the latest one; StartAction
        /// sets it right after leaving Idle.
        /// </summary>
        ArchiveManager esaencrypt;           // 書庫処理クラス
        /// <summary>
        /// Written on the form thread before the worker starts, then read from both RunInThread and
        /// UpdateView, so it must stay unchanged while a run is active.
        /// </summary>
        bool IsArchiving;
        /// <summary>
        /// 圧縮して保存・解凍、実行中ならキャンセル
        /// </summary>
        /// <param name="IsArchive">圧縮スレッド:true/解凍スレッド:false</param>
        private void Action(bool IsArchive)
        {
            // Any state other than Idle means a run is under way, so the same button press cancels
            // it instead of starting another.
            if (currentState == FormState.Idle)
            {
                StartAction(IsArchive);
                return;
            }
            Cancel();
        }

        /// <summary>
        /// 圧縮して保存・解凍
        /// </summary>
        /// <param name="IsArchive">圧縮スレッド:true/解凍スレッド:false</param>
        private void StartAction(bool IsArchive)
        {
            IsArchiving = IsArchive;
            infoBox.Text = "";

            // Locking first disables both buttons, so a second click cannot start another run
            // while validation is in progress.
            SetActionView(FormState.Locked);
            // ESAFormSub is the progress callback, so the manager's own reports take the same
            // Invoke path as the worker's.
            esaencrypt = new ArchiveManager(new ProgressCallback(ESAFormSub));
            string ErrorMsg = "";
            bool IsPathCheckOK = false;
            // 入力はフォームのスレッドで読み、ワーカースレッドへ渡す
            string[] inputs;
            // Archiving validates with the first password box only; Button_Save_Click checks that
            // it matches the second box before this point.
            if (IsArchiving) inputs = new string[] { TextBox_ArTargetPath.Text, TextBox_ArArchiveName.Text, TextBox_ArPassword1.Text };
            else inputs = new string[] { TextBox_ExTargetPath.Text, TextBox_ExArchiveName.Text, TextBox_ExPassword.Text };
            IsPathCheckOK = esaencrypt.ValidateInput(inputs[0], inputs[1], inputs[2], ref ErrorMsg);
            
            if (IsPathCheckOK)
            {
                // ParameterizedThreadStart takes one object, so the manager and inputs travel as a
                // two-element array that RunInThread unpacks in the same order. A background
                // thread does not keep the process alive by itself.
                workerThread = new Thread(new ParameterizedThreadStart(RunInThread));
                workerThread.IsBackground = true;
                workerThread.Start(new object[] { esaencrypt, inputs });
            }
            else
            {
                MessageBox.Show(this, ErrorMsg, AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Validation failed, so no thread is started and the buttons go back to Idle here.
                SetActionView(FormState.Idle);
            }
        }

        private void Cancel()
        {
            // Both buttons stay disabled until the worker reports back. RunInThread turns a
            // CancelledException into the cancelled message, and that message returns the form to
            // Idle.
            SetActionView(FormState.Locked);
            esaencrypt.Cancel();
        }

        /// <summary>
        /// 圧縮書庫を作成・展開する
        /// </summary>
        /// <param name="args">書庫データと入力(パス、書庫名、パスワード)</param>
        private void RunInThread(object args)
        {
            try
            {
                ArchiveManager esaencrypt = (ArchiveManager)((object[])args)[0];
                string[] inputs = (string[])((object[])args)[1];

                // Moves from Locked to Running, which re-enables both buttons as cancel buttons.
                ESAFormSub(MessageKind.ShowActionView, FormState.Running);

                // 圧縮
                if (IsArchiving)
                {
                    esaencrypt.SaveArchive(inputs[0], inputs[1], inputs[2]);
                }
                else
                {
                    esaencrypt.ExtractArchive(inputs[0], inputs[1], inputs[2]);
                }

                // Success and each of the three catches send a message kind whose handling in
                // UpdateView ends with SetActionView(FormState.Idle).
                ESAFormSub(MessageKind.ShowMessageToInfoBox, "正常に終了しました。");
            }
            catch (CancelledException)
            {
                ESAFormSub(MessageKind.ShowMessageToInfoBox, "キャンセルされました。");
            }
            catch (CryptographicException ce)
            {
                // A cryptographic failure is reported as a wrong password, with the exception's
                // own message added in parentheses.
                ESAFormSub(MessageKind.ShowMessageBox, "復号化できません。パスワードに誤りがあります。\r\n(" + ce.Message + ")");
            }
            catch (Exception e)
            {
                // とりあえずExceptionでキャッチ
                ESAFormSub(MessageKind.ShowErrorMessageBox, e);
            }
        }

        /// <summary>
        /// 書庫処理からの通知(ワーカースレッドから呼ばれる)
        /// </summary>
        /// <param name="Type">動作内容</param>
        /// <param name="args">パラメータ</param>
        private void ESAFormSub(MessageKind Type, object args)
        {
            // 表示更新はフォームのスレッドで行う
            Invoke(new ProgressCallback(UpdateView), new object[] { Type, args });
        }

        /// <summary>
        /// 表示更新処理
        /// </summary>
        /// <param name="Type">動作内容</param>
        /// <param name="args">パラメータ</param>
        private void UpdateView(MessageKind Type, object args)
        {

            // Invoke runs this on the form thread, and the worker waits until it returns, so a
            // worker that reaches a message box here stays blocked until the user closes it. Kinds
            // not listed are ignored.
            switch (Type)
            {
                case MessageKind.ShowErrorMessageBox:          //メッセージボックス表示&button切替 ERROR
                    {
                        Exception e = (Exception)args;

                        MessageBox.Show(this, e.Message, MainForm.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

                        SetActionView(FormState.Idle);
                        break;
                    }
                case MessageKind.ShowMessageBox:               //メッセージボックス表示&button切替
                    {
                        string message = (string)args;
                        MessageBox.Show(this, message, MainForm.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

                        SetActionView(FormState.Idle);
                        break;
                    }
                case MessageKind.ShowMessageToInfoBox:         //メッセージボックス表示(情報)&button切替
                    {
                        string message = (string)args;
                        MessageBox.Show(this, message, MainForm.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);

                        SetActionView(FormState.Idle);
                        break;
                    }
                case MessageKind.ShowFileBar:                  //ファイル単位プログレスバー表示
                    {
                        // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum to
                        // Maximum. The designer sets neither, so the value must lie in the default
                        // range of 0 to 100.
                        int Value = (int)args;

                        // IsArchiving picks the tab, so the bars of the tab not in use are never
                        // changed during a run.
                        if (IsArchiving)
                        {
                            archiveFileProgress.Value = Value;
                        }
                        else
                        {
                            extractFileProgress.Value = Value;
                        }
                        break;
                    }
                case MessageKind.ShowTotalBar:                 //合計プログレスバー表示
                    {
                        int Value = (int)args;

                        if (IsArchiving)
                        {
                            archiveTotalProgress.Value = Value;
                        }
                        else
                        {
                            ProgressBar_ExBarTotal.Value = Value;
                        }
                        break;
                    }
                case MessageKind.ShowMessageInfo:              //テキストボックスに表示
                    {
                        // Each message becomes its own line in the read-only info box, which
                        // StartAction clears when a run begins.
                        infoBox.AppendText((string)args + Environment.NewLine);
                        break;
                    }
                case MessageKind.ShowActionView:
                    // args must be a boxed FormState; RunInThread uses this kind to enter Running.
                    SetActionView((FormState)args);
                    break;

            }
        }
    }
}
