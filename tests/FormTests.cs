/*
 * Opens the about and main windows to check the about labels and to check that a file named debug
 * in the working directory turns on a run log written to ESA*.txt.
 */
using System;
using System.IO;
using App.About;
using SecureArchiver;
using Xunit;

namespace Tests
{
    // フォームを作るので tests/run.sh の xvfb-run の画面で動かす
    public class FormTests
    {
        [Fact]
        public void AboutFormShowsProductCompanyVersionAndCopyright()
        {
            using (AboutForm about = new AboutForm())
            {
                about.Show();
                // Each caption is padded to 8 characters before its value, so the expected text is
                // rebuilt with PadRight.
                Assert.Equal("製品名".PadRight(8) + "Extended Secure Archiver", about.Controls.Find("ProductLabel", true)[0].Text);
                Assert.Equal("会社名".PadRight(8) + "BelvoNex", about.Controls.Find("CompanyLabel", true)[0].Text);
                Assert.Equal("バージョン".PadRight(8) + "1.0.0", about.Controls.Find("VersionLabel", true)[0].Text);
                Assert.Equal("Copyright (C) BelvoNex", about.Controls.Find("CopyRightLabel", true)[0].Text);
                about.Close();
            }
        }

        [Fact]
        public void DebugFileInWorkingDirectoryLogsTheRun()
        {
            // The test changes the process-wide working directory, so it saves the old one here
            // and restores it in finally.
            string previous = Environment.CurrentDirectory;
            string folder = Path.Combine(Path.GetTempPath(), "esa-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Environment.CurrentDirectory = folder;
                // Without a debug file, constructing MainForm leaves logging off and writes no log
                // file.
                new MainForm().Dispose();
                Assert.False(ArchiveManager.loggingEnabled);
                Assert.Empty(Directory.GetFiles(folder, "ESA*.txt"));

                File.WriteAllText(Path.Combine(folder, "debug"), "");
                // Showing and closing the form lets both the start and the end lines reach the
                // log, which must be a single file.
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    form.Close();
                }
                string[] logs = Directory.GetFiles(folder, "ESA*.txt");
                Assert.Single(logs);
                string log = File.ReadAllText(logs[0]);
                Assert.Contains("ESA Started", log);
                Assert.Contains("ESA Ended", log);
            }
            finally
            {
                // 他のテストがログを書かないように戻す
                ArchiveManager.loggingEnabled = false;
                Environment.CurrentDirectory = previous;
                Directory.Delete(folder, true);
            }
        }
    }
}
