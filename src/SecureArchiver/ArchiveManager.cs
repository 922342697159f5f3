/*
 * Packs a folder into one encrypted file and unpacks it again. Saving streams a DotNetZip archive
 * through an AES CryptoStream, after writing a plain header of salt, IV and check value.
 * Extracting reads that header back, compares the check value, then decrypts to a temporary ZIP
 * and extracts it. The key and the check value both come from one PBKDF2 run over the password and
 * the salt. Progress events go to the callback. Cancel sets a flag that the event handlers read,
 * and each operation cleans up and then throws CancelledException.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using Ionic.Zip;

namespace SecureArchiver
{
    /// <summary>
    /// 書庫処理クラス
    /// フォルダーをZIP(DotNetZip)にまとめ、パスワードから導いた鍵でAES暗号化して保存する。
    /// 書庫の形式: ソルト(16) + IV(16) + パスワード確認値(32) + 暗号化したZIP
    /// </summary>
    public class ArchiveManager
    {
        // ソルトの長さ
        private const int SaltSize = 16;
        // IVの長さ
        private const int IvSize = 16;
        // パスワード確認値の長さ
        private const int CheckSize = 32;
        // 鍵導出の繰り返し回数
        private const int Iterations = 10000;

        /// <summary>
        /// デバッグログを出力するか
        /// </summary>
        public static bool loggingEnabled;
        /// <summary>
        /// デバッグログの出力先
        /// </summary>
        public static StreamWriter LogWriter;
        /// <summary>
        /// One static lock lets log lines from several instances or threads be written without
        /// interleaving.
        /// </summary>
        private static object logLock = new object();

        // 通知先
        private ProgressCallback callback;
        // キャンセル要求
        private volatile bool cancelRequested;
        // キャンセルした時に書き込み中だったエントリー
        private ZipEntry cancelledEntry;

        /// <summary>
        /// The handlers call the callback without a null check, on the thread running SaveArchive
        /// or ExtractArchive.
        /// </summary>
        public ArchiveManager(ProgressCallback callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// デバッグログ出力(1行ごとに時刻を付けて書き出す)
        /// </summary>
        /// <param name="message">メッセージ</param>
        public static void WriteLog(string message)
        {
            // LogWriter must be set before loggingEnabled is turned on, or this throws
            // NullReferenceException.
            lock (logLock)
            {
                LogWriter.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + " " + message);
                LogWriter.Flush();
            }
        }

        /// <summary>
        /// 入力チェック(圧縮・展開共通)
        /// </summary>
        /// <param name="folder">対象フォルダー</param>
        /// <param name="archive">書庫ファイル名</param>
        /// <param name="password">パスワード</param>
        /// <param name="message">エラーメッセージ</param>
        /// <returns>true:OK</returns>
        public bool ValidateInput(string folder, string archive, string password, ref string message)
        {
            // Only the folder is checked on disk. A missing archive for extraction shows up later,
            // when FileStream opens it.
            if (string.IsNullOrEmpty(folder))
            {
                message = "フォルダーが指定されていません。";
                return false;
            }
            if (!Directory.Exists(folder))
            {
                message = "フォルダーが存在しません。\r\n" + folder;
                return false;
            }
            if (string.IsNullOrEmpty(archive))
            {
                message = "書庫ファイル名が指定されていません。";
                return false;
            }
            if (string.IsNullOrEmpty(password))
            {
                message = "パスワードが入力されていません。";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 実行中の処理をキャンセルする
        /// </summary>
        public void Cancel()
        {
            if (loggingEnabled) WriteLog("Cancel");
            // Takes effect at the next progress event. Nothing in this class sets the flag back to
            // false.
            cancelRequested = true;
        }

        /// <summary>
        /// フォルダーを圧縮・暗号化して保存する
        /// </summary>
        /// <param name="folder">圧縮対象フォルダー</param>
        /// <param name="archive">書庫ファイル名</param>
        /// <param name="password">パスワード</param>
        public void SaveArchive(string folder, string archive, string password)
        {
            if (loggingEnabled) WriteLog("SaveArchive " + folder + " -> " + archive);

            // A new random salt for each archive means the same password gives a different key
            // each time.
            byte[] salt = new byte[SaltSize];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            // created turns true only once the file is open, so a failed open deletes nothing.
            // completed turns true only after the streams close without a cancel.
            bool created = false;
            bool completed = false;
            try
            {
                using (FileStream output = new FileStream(archive, FileMode.Create, FileAccess.Write))
                {
                    created = true;
                    byte[] check;
                    using (Aes aes = CreateAes(password, salt, out check))
                    {
                        // A random IV for each archive, stored in the header so that extraction
                        // can restore it.
                        aes.GenerateIV();
                        output.Write(salt, 0, SaltSize);
                        output.Write(aes.IV, 0, IvSize);
                        output.Write(check, 0, CheckSize);

                        // The header above stays unencrypted. Disposing the CryptoStream writes
                        // the final padded block, so the usings must close before the file is
                        // complete.
                        using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                        using (ZipFile zip = new ZipFile())
                        {
                            // 日本語のファイル名はUTF-8で格納する
                            zip.AlternateEncoding = Encoding.UTF8;
                            zip.AlternateEncodingUsage = ZipOption.AsNecessary;
                            zip.AddDirectory(folder);
                            // Attached before Save so that every entry reports progress and can be
                            // cancelled.
                            zip.SaveProgress += Zip_SaveProgress;
                            zip.Save(crypto);
                        }
                    }
                }
                // A cancel makes DotNetZip stop without throwing, so completed is false and the
                // finally block deletes the partial file.
                completed = !cancelRequested;
            }
            finally
            {
                // 途中で終わった書庫は残さない
                if (created && !completed)
                {
                    File.Delete(archive);
                }
            }

            // Thrown after the cleanup, so the caller never finds a partial archive.
            if (cancelRequested) throw new CancelledException();
            if (loggingEnabled) WriteLog("SaveArchive Ended");
        }

        /// <summary>
        /// 書庫を復号化してフォルダーに展開する
        /// </summary>
        /// <param name="folder">展開先フォルダー</param>
        /// <param name="archive">書庫ファイル名</param>
        /// <param name="password">パスワード</param>
        public void ExtractArchive(string folder, string archive, string password)
        {
            if (loggingEnabled) WriteLog("ExtractArchive " + archive + " -> " + folder);

            // The decrypted ZIP goes into a temporary file. The finally block removes it on
            // success, cancel and error alike.
            string plainFile = Path.GetTempFileName();
            try
            {
                using (FileStream input = new FileStream(archive, FileMode.Open, FileAccess.Read))
                {
                    // The header is read in the same order SaveArchive wrote it: salt, IV, then
                    // check value.
                    byte[] salt = ReadBlock(input, SaltSize);
                    byte[] iv = ReadBlock(input, IvSize);
                    byte[] storedCheck = ReadBlock(input, CheckSize);

                    byte[] check;
                    using (Aes aes = CreateAes(password, salt, out check))
                    {
                        // パスワード確認値が違えば復号化しない
                        if (Convert.ToBase64String(check) != Convert.ToBase64String(storedCheck))
                        {
                            throw new CryptographicException("パスワード確認値が一致しません。");
                        }
                        aes.IV = iv;

                        using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                        using (FileStream plain = new FileStream(plainFile, FileMode.Create, FileAccess.Write))
                        {
                            // Decrypting damaged data can throw CryptographicException when the
                            // final padding is checked.
                            crypto.CopyTo(plain);
                        }
                    }
                }

                using (ZipFile zip = ZipFile.Read(plainFile))
                {
                    zip.ExtractProgress += Zip_ExtractProgress;
                    // A cancel stops extraction but keeps the files already written. Only the
                    // interrupted entry's temporary files are removed below.
                    zip.ExtractAll(folder);
                }
                // 途中で止めたエントリーの一時ファイル(DotNetZip-*.tmp)は残さない
                if (cancelledEntry != null)
                {
                    // Searches the folder that would hold the interrupted entry. For example,
                    // entry "a/b.txt" with destination F searches F\a.
                    foreach (string temp in Directory.GetFiles(Path.GetDirectoryName(Path.Combine(folder, cancelledEntry.FileName)), "DotNetZip-*.tmp"))
                    {
                        File.Delete(temp);
                    }
                }
            }
            finally
            {
                File.Delete(plainFile);
            }

            if (cancelRequested) throw new CancelledException();
            if (loggingEnabled) WriteLog("ExtractArchive Ended");
        }

        /// <summary>
        /// パスワードから鍵とパスワード確認値を導く
        /// </summary>
        private static Aes CreateAes(string password, byte[] salt, out byte[] check)
        {
            // Iterations makes each derivation cost 10000 rounds, and the salt makes the key
            // unique per archive.
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password, salt, Iterations))
            {
                Aes aes = Aes.Create();
                // The first 32 bytes form the AES-256 key and the next 32 form the check value.
                // Swapping the order would stop existing archives from opening.
                aes.Key = derive.GetBytes(32);
                check = derive.GetBytes(CheckSize);
                return aes;
            }
        }

        private static byte[] ReadBlock(Stream input, int size)
        {
            byte[] block = new byte[size];
            input.Read(block, 0, size);
            return block;
        }

        private static int Percent(long done, long total)
        {
            // A zero total counts as complete, for example an empty file. Otherwise it is integer
            // percent: 3 of 8 gives 37, computed in long so large byte counts do not overflow.
            if (total <= 0) return 100;
            return (int)(done * 100 / total);
        }

        // 圧縮の進捗
        private void Zip_SaveProgress(object sender, SaveProgressEventArgs e)
        {
            if (cancelRequested)
            {
                // Setting Cancel makes DotNetZip stop saving. The flag is tested on every event,
                // so a cancel reacts within one event.
                e.Cancel = true;
                return;
            }
            switch (e.EventType)
            {
                case ZipProgressEventType.Saving_BeforeWriteEntry:
                    if (loggingEnabled) WriteLog("Save " + e.CurrentEntry.FileName);
                    callback(MessageKind.ShowMessageInfo, e.CurrentEntry.FileName);
                    callback(MessageKind.ShowFileBar, 0);
                    break;
                case ZipProgressEventType.Saving_EntryBytesRead:
                    callback(MessageKind.ShowFileBar, Percent(e.BytesTransferred, e.TotalBytesToTransfer));
                    break;
                case ZipProgressEventType.Saving_AfterWriteEntry:
                    callback(MessageKind.ShowFileBar, 100);
                    // The overall bar counts entries, not bytes: 5 of 20 saved gives 25.
                    callback(MessageKind.ShowTotalBar, Percent(e.EntriesSaved, e.EntriesTotal));
                    break;
            }
        }

        // 展開の進捗
        private void Zip_ExtractProgress(object sender, ExtractProgressEventArgs e)
        {
            if (cancelRequested)
            {
                // 書き込みの途中で止めたエントリーは一時ファイルが残る
                if (e.EventType == ZipProgressEventType.Extracting_EntryBytesWritten) cancelledEntry = e.CurrentEntry;
                e.Cancel = true;
                return;
            }
            switch (e.EventType)
            {
                case ZipProgressEventType.Extracting_BeforeExtractEntry:
                    if (loggingEnabled) WriteLog("Extract " + e.CurrentEntry.FileName);
                    callback(MessageKind.ShowMessageInfo, e.CurrentEntry.FileName);
                    callback(MessageKind.ShowFileBar, 0);
                    break;
                case ZipProgressEventType.Extracting_EntryBytesWritten:
                    callback(MessageKind.ShowFileBar, Percent(e.BytesTransferred, e.TotalBytesToTransfer));
                    break;
                case ZipProgressEventType.Extracting_AfterExtractEntry:
                    callback(MessageKind.ShowFileBar, 100);
                    // Updated after each entry finishes, for example 1 of 4 extracted gives 25.
                    callback(MessageKind.ShowTotalBar, Percent(e.EntriesExtracted, e.EntriesTotal));
                    break;
            }
        }
    } // Class

} // End Namespace
