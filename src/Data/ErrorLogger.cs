/*
 * Appends error and event records as single text lines to log files in the executable's directory.
 * WriteErrorLog fills in the machine name, the Windows user name and the exception, and WriteLog
 * hands everything to WriteLogCore with the default target. WriteLogCore checks LoggingEnabled,
 * formats the line and appends it under a shared lock. Any failure inside WriteLogCore, including
 * a LoggingEnabled that is not yet a bool, is swallowed there.
 */
using System;
using System.IO;

namespace App.Data
{
    public class ErrorLogger
    {
        /// <summary>
        /// Serializes appends from all threads so lines from concurrent calls don't interleave in
        /// the file.
        /// </summary>
        private static object SyncRoot = new object();

        /// <summary>
        /// Default writes to Log.txt and obeys LoggingEnabled; Daily writes to a per-day file and
        /// is always on.
        /// </summary>
        private enum LogTarget
        {
            Default = 0,
            Daily = 1
        }

        private static void WriteLogCore(LogTarget target, LogKind kind, LogCategory category, LogDetail detail, string ipAddress, string sessionId, string userId, string browserId, string formCode, string organizationSeqNo, string userSeqNo, ConnectionSlot connectionSlot, string description, Exception exception)
        {
            try
            {
                if (!IsLoggingEnabled(target))
                {
                    return;
                }

                // A null description or exception becomes empty fields in the line.
                string descriptionText = "";
                if (description != null)
                {
                    descriptionText = description;
                }

                string errorSource = "";
                string errorMessage = "";
                string stackTrace = "";
                if (exception != null)
                {
                    errorSource = exception.Source;
                    errorMessage = exception.Message;
                    stackTrace = exception.StackTrace;
                }

                // One line of "key=value; " pairs; each enum appears twice, as its number and as
                // its name, e.g. KindID and KindName.
                string str = "TimeStamp=" + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "; IPAddress=" +
                             ipAddress + "; SessionID=" + sessionId + "; strUserID=" + userId + "; OrganizationSEQNo=" + organizationSeqNo +
                             "; UserSEQNo=" + userSeqNo + "; BrowserID=" + browserId + "; FormCode=" + formCode + "; KindID=" + ((int)kind)
                             + "; KindName=" + kind
                             + "; CategoryID=" + ((int)category) + "; CategoryName=" + category
                             + "; DetailID=" + ((int)detail) + "; DetailName=" + detail + "; DBID=" + ((int)connectionSlot) +
                             "; DBName=" + connectionSlot + "; Description=" + descriptionText + "; ErrorSource=" + errorSource + "; ErrorMessage=" + errorMessage +
                             "; ExceptionStacktrace=" + stackTrace;

                // 共通
                lock (SyncRoot)
                {
                    // Passing true opens in append mode, creating the file if it is missing.
                    using (StreamWriter streamWriter = new StreamWriter(GetLogFilePath(target), true))
                    {
                        streamWriter.WriteLine(str);
                        streamWriter.Close();
                    }
                }
            }
            catch (Exception)
            {
                // エラー情報をLOGに出力できないエラーは、今のところ無視する
            }
        }

        private static string logFilePath = null;

        /// <summary>
        /// The directory comes from RuntimeSettings.GetExecutableDirectory and is cached in
        /// logFilePath on first use; Daily appends a yyyyMMdd.txt name to it.
        /// </summary>
        private static string GetLogFilePath(LogTarget target)
        {
            if (target == LogTarget.Daily)
            {
                if (logFilePath == null)
                {
                    logFilePath = RuntimeSettings.GetExecutableDirectory() + "\\"; // 日次(yyyyMMdd.txt)
                }

                return logFilePath + System.DateTime.Now.ToString("yyyyMMdd") + ".txt";
            }
            else
            {
                if (logFilePath == null)
                {
                    logFilePath = RuntimeSettings.GetExecutableDirectory() + "\\Log.txt"; // 共通ログ=Log.txt
                }

                return logFilePath;
            }
        }

        /// <summary>
        /// Daily is always enabled. Default unboxes LoggingEnabled, which throws while it is still
        /// null, and WriteLogCore's catch then drops the record.
        /// </summary>
        private static bool IsLoggingEnabled(LogTarget target)
        {
            if (target == LogTarget.Daily)
            {
                return true;
            }

            return (bool)LoggingEnabled;
        }

        public static void WriteLog(LogKind kind, LogCategory category, LogDetail detail, string ipAddress, string sessionId, string userId, string browserId, string formCode, string organizationSeqNo, string userSeqNo, ConnectionSlot connectionSlot, string description, Exception exception)
        {
            WriteLogCore(LogTarget.Default, kind, category, detail, ipAddress, sessionId, userId, browserId, formCode, organizationSeqNo, userSeqNo, connectionSlot, description, exception);
        }

        /// <summary>
        /// Must hold a boxed bool; true turns on the default log.
        /// </summary>
        public static object LoggingEnabled = null;

        /// <summary>
        /// The machine name goes into the IPAddress slot and the Windows user name into the user ID
        /// slot; the other context fields stay empty.
        /// </summary>
        public static void WriteErrorLog(string message, Exception exception)
        {
            WriteLog(LogKind.Error, LogCategory.Exception, LogDetail.None, AdSearcher.GetMachineInfo().Size, "", Environment.UserName, "", "", "", "", ConnectionSlot.None, message, exception);
        }
    }
}
