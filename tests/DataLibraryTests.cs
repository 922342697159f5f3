/*
 * Each test drives one part of App.Data and checks its visible effect: a returned value, a thrown
 * exception, or a line appended to Log.txt in the program's folder. Several parts keep static
 * state, such as the message singleton and its language, the ErrorLogger.LoggingEnabled flag and
 * the RuntimeSettings values filled by ConnectionSetup. Tests therefore set what they rely on
 * themselves instead of assuming any order. Log checks tag their entry with a fresh GUID so lines
 * left by other tests in the shared file don't interfere. SQL tests stop before any server answers
 * and then inspect what was built.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using App.Data;
using Xunit;

// Data library (App.Data): message catalogue, error log, login and connection setup without a SQL
// Server, helpers, and the rules beneath them.
// No SQL Server runs here: the settings file points at 127.0.0.1 on a closed port with a
// 1-second connect timeout, so every connection fails fast.
public class DataLibraryTests
{
    /// <summary>
    /// The quote shows the password survives encryption and reaches the connection string as
    /// written, without escaping.
    /// </summary>
    const string PlainPassword = "s3cr'et";
    /// <summary>
    /// SQL Server's "host,port" form: port 1 on the local machine, where nothing listens.
    /// </summary>
    const string ClosedServer = "127.0.0.1,1";

    static string ProgramDirectory { get { return RuntimeSettings.GetExecutableDirectory(); } }

    static string LogText()
    {
        string path = Path.Combine(ProgramDirectory, "Log.txt");
        // A missing log counts as empty, so the "not logged" checks also pass on a machine that
        // has never written one.
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    // Same cipher as PasswordHasher.Decrypt: Base64(IV + AES-CBC), key = SHA-256 of the key text.
    static string Encrypt(string plain)
    {
        using (SHA256 sha = SHA256.Create())
        using (Aes aes = Aes.Create())
        {
            aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(KeyHolder.EncryptionKey));
            // A fresh random IV each call means the same password encrypts to different text every
            // time. Prepending the IV lets the reader split it off again before decrypting.
            aes.GenerateIV();
            byte[] data = Encoding.UTF8.GetBytes(plain);
            byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            byte[] all = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(all, 0);
            cipher.CopyTo(all, aes.IV.Length);
            return Convert.ToBase64String(all);
        }
    }

    // Writes the settings file beside the program and lets ConnectionSetup read it.
    static Hashtable InitFromSettingsFile()
    {
        // ConnectionTimeOut 1 is what makes every connection attempt fail within about a second.
        // The other values are read back in
        // ConnectionInfos_ComeFromSettingsFileWithDecryptedPasswordAndMaskedCopy.
        File.WriteAllText(Path.Combine(ProgramDirectory, PathConstants.SystemConfigFile),
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><EAP_System>" +
            "<FilePath_Base>/base/</FilePath_Base><FilePath_Log>/log/</FilePath_Log><FilePath_Template>/tpl/</FilePath_Template>" +
            "<EAPDB_System_DBServer>" + ClosedServer + "</EAPDB_System_DBServer><EAPDB_System_DBName>EAPDB_Test</EAPDB_System_DBName>" +
            "<EAPDB_System_DBUser>tester</EAPDB_System_DBUser><EAPDB_System_DBPass>" + Encrypt(PlainPassword) + "</EAPDB_System_DBPass>" +
            "<EAPDB_System_ConnectionTimeOut>1</EAPDB_System_ConnectionTimeOut><EAPDB_System_CommandTimeOut>7</EAPDB_System_CommandTimeOut>" +
            "<LogKind_Level>30</LogKind_Level><ApplicationName>App</ApplicationName><DebugMode>true</DebugMode></EAP_System>");
        Hashtable settings = new Hashtable();
        // InitConnectionInfos reads the file written just above, fills the table and reports
        // success.
        Assert.True(ConnectionSetup.InitConnectionInfos(settings));
        return settings;
    }

    static void EnsureMessages()
    {
        // The catalogue is a process-wide singleton, and a second Create throws, so tests create
        // it only once.
        if (MessageManager.Instance == null)
        {
            MessageManager.Create();
        }
    }

    // ---- message catalogue ----

    [Fact]
    public void MessageCatalogue_GivesMessagesAndLabelsInTheChosenLanguage()
    {
        EnsureMessages();
        MessageManager.SetLanguage(MessageManager.LanguageOption.Japanese);
        Assert.Equal("バージョン情報", MessageManager.GetMessage(2030));
        // The permission labels come from the catalogue, so they switch with the language as well.
        Assert.Equal(new[] { "許可", "拒否" }, AccessHelper.SecondaryLabels);
        Assert.Equal("フル コントロール", AccessHelper.PrimaryLabels[0]);

        MessageManager.SetLanguage(MessageManager.LanguageOption.English);
        Assert.Equal("Version Information", MessageManager.GetMessage(2030));
        Assert.Equal(new[] { "Allow", "Deny" }, AccessHelper.SecondaryLabels);
        Assert.Equal(AccessHelper.MaxLevel, AccessHelper.PrimaryLabels.Length);
        // The label count is tied both to MaxLevel and to the number of lines in message 1088.
        Assert.Equal(MessageManager.GetMessageLines(1088).Length, AccessHelper.PrimaryLabels.Length);
    }

    [Fact]
    public void MessageCatalogue_SecondCreateIsRefused()
    {
        EnsureMessages();
        // xUnit's Throws requires exactly Exception, not a subclass, so this also pins the type
        // that is thrown.
        Assert.Throws<Exception>(() => MessageManager.Create());
    }

    [Theory]
    [InlineData("ja-JP", MessageManager.Language.Japanese)]
    [InlineData("de-DE", MessageManager.Language.English)]
    public void MessageCatalogue_AutoLanguageFollowsCulture(string culture, MessageManager.Language expected)
    {
        // The culture belongs to the test thread, so it is restored in finally even if the
        // assertion fails.
        CultureInfo saved = Thread.CurrentThread.CurrentCulture;
        try
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            MessageManager.SetLanguage(MessageManager.LanguageOption.Auto);
            Assert.Equal(expected, MessageManager.CurrentLanguage);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = saved;
        }
    }

    [Theory]
    [InlineData(0, AccessControlType.Allow)]
    [InlineData(1, AccessControlType.Deny)]
    [InlineData(-1, AccessControlType.Deny)]
    [InlineData(8, AccessControlType.Deny)]
    public void AccessType_OnlyIndexZeroAllows(int index, AccessControlType expected)
    {
        Assert.Equal(expected, AccessHelper.ToAccessControlType(index));
    }

    // ---- error log file ----

    [Fact]
    public void ErrorLog_WritesLineToLogTxtBesideProgram()
    {
        // The flag is static and shared by every logging test, so each test sets it before
        // writing.
        ErrorLogger.LoggingEnabled = true;
        string marker = Guid.NewGuid().ToString();
        ErrorLogger.WriteErrorLog(marker, new InvalidOperationException("boom"));
        // The GUID picks out this test's line among all others in the shared file.
        string line = Array.Find(LogText().Split('\n'), l => l.Contains(marker));
        Assert.NotNull(line);
        Assert.Contains("KindName=Error; CategoryID=" + (int)LogCategory.Exception + "; CategoryName=Exception", line);
        // The exception's message fills ErrorMessage, the marker fills Description, and the slot
        // name None appears as DBName.
        Assert.Contains("DBName=None; Description=" + marker + "; ErrorSource=; ErrorMessage=boom", line);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(null)]
    public void ErrorLog_IsSkippedUnlessEnabled(object enabled)
    {
        // Both false and null must switch logging off.
        ErrorLogger.LoggingEnabled = enabled;
        string marker = Guid.NewGuid().ToString();
        ErrorLogger.WriteLog(LogKind.Error, LogCategory.Exception, LogDetail.None, null, marker, null, null, null, null, null, ConnectionSlot.None, "off", null);
        Assert.DoesNotContain(marker, LogText());
    }

    // ---- connection setup and the SQL side without a server ----

    [Fact]
    public void ConnectionInfos_ComeFromSettingsFileWithDecryptedPasswordAndMaskedCopy()
    {
        Hashtable settings = InitFromSettingsFile();
        // The table holds one ConnectionInfo per slot, indexed by the ConnectionSlot value.
        ConnectionInfo system = ((ConnectionInfo[])settings["DBMacro_ConnectionInfos"])[(int)ConnectionSlot.SystemDb];
        string head = "data source=" + ClosedServer + ";initial catalog=EAPDB_Test;user=tester;password=";
        // Here ServerName carries the full connection string with the decrypted password, for
        // example head + "s3cr'et" + ";Connect Timeout=1;".
        Assert.Equal(head + PlainPassword + ";Connect Timeout=1;", system.ServerName);
        // ConnectionString is the same text with the password replaced by five asterisks.
        Assert.Equal(head + "*****;Connect Timeout=1;", system.ConnectionString);
        Assert.Equal(7, system.MaxPoolSize);
        Assert.Equal(30, system.TimeoutSeconds);
        Assert.Equal(ConnectionSlots.ConnectionSlotCount, ((ConnectionInfo[])settings["DBMacro_ConnectionInfos"]).Length);
        Assert.Equal(ClosedServer + "/EAPDB_Test", settings["EAPDB_System_DBNameForInfomation"]);
        Assert.Equal("/base/", RuntimeSettings.GetBaseDirectory());
        Assert.Equal("/tpl/", RuntimeSettings.GetTemplateRoot());
        Assert.Equal("App", RuntimeSettings.GetApplicationName());
        Assert.True(RuntimeSettings.IsDebugMode());
        // The settings file has no licence element, and the getter gives null for it.
        Assert.Null(RuntimeSettings.GetLicenseKey());
    }

    [Fact]
    public void Login_SurfacesTheFailedConnection()
    {
        UserAuthenticator auth = new UserAuthenticator("127.0.0.1", "S", "U", "B", "F", InitFromSettingsFile(), new Hashtable());
        string message = "";
        // The failed connection reaches the caller as SqlException instead of being turned into
        // the message text. The apostrophe in the user name is included as well.
        Assert.Throws<SqlException>(() => auth.Authenticate("o'neil", "pw", ref message));
    }

    [Fact]
    public void LogEvent_FallsBackToErrorLogFileWhenTheLogConnectionFails()
    {
        ErrorLogger.LoggingEnabled = true;
        UserAuthenticator auth = new UserAuthenticator("127.0.0.1", "S", "U", "B", "F", InitFromSettingsFile(), new Hashtable());
        string marker = Guid.NewGuid().ToString();
        // Logging through SystemDb tries the closed server first, and once that fails the entry
        // must still land in Log.txt.
        auth.LogEvent(ConnectionSlot.SystemDb, LogKind.Error40_DB_SQLFailure, LogCategory.Info4_DBMACRO_OffLine_Data, LogDetail.None, marker, null);
        Assert.Contains("Description=" + marker, LogText());
    }

    class Context : OrganizationContext
    {
        /// <summary>
        /// The subclass exists only to reach Initialize from the test.
        /// </summary>
        public Context(Hashtable settings, Hashtable session) { Initialize(settings, session, "ip", "sid", "uid", "bid", "form"); }
    }

    [Fact]
    public void OrganizationContext_BuildsTempPathFromSettingsAndSession()
    {
        Hashtable settings = new Hashtable { { "FilePath_Application_Organization_Temporary", "T" } };
        Hashtable session = new Hashtable { { SessionKeys.OrganizationSeqNoKey, "1" }, { SessionKeys.UserSeqNoKey, "2" } };
        // Built as settings folder + "/" + input name without extension + "_" + organisation
        // number + "_" + user number + "_" + 14 digits + the original extension. The input's own
        // folder C:/in is dropped.
        Assert.Matches(@"^T/a_1_2_\d{14}\.xls$", new Context(settings, session).BuildTempFilePath("C:/in/a.xls"));
    }

    [Fact]
    public void Query_WithEmptyTableName_IsRefusedAndLoggedToFile()
    {
        ErrorLogger.LoggingEnabled = true;
        DbSession session = new DbSession { TableName = "", Sql = "SELECT 1", SqlId = ProgramCodes.Unlimited, SessionId = Guid.NewGuid().ToString() };
        int returnValue = 0;
        // An empty table name is refused with an exception of exactly type Exception, before any
        // SQL is tried.
        Exception e = Assert.Throws<Exception>(() => DbHelper.FillDataTable(session, QueryKind.Fill, null, null, null, ref returnValue));
        Assert.Equal("Data TableNameに名前を指定してください", e.Message);
        // The refusal is also written to the log under the session's id.
        Assert.Contains("SessionID=" + session.SessionId, LogText());
    }

    // A session inside the caller's own transaction, on a connection that was never opened: a call
    // that gets as far as running its command fails with InvalidOperationException.
    static DbSession UnopenedSession(string sql)
    {
        // The adapter cache is keyed by table name, which is why the tests read back
        // session.Adapters["t"].
        return new DbSession { Mode = TransactionMode.Sql, Connection = new SqlConnection(), CachedData = new DataSet(), Adapters = new AdapterCache(), SqlId = 1, Sql = sql, TableName = "t" };
    }

    [Fact]
    public void StoredProcedure_GetsValuesOnlyAsParametersAndRunsWithoutAny()
    {
        int returnValue = 0;
        DbSession session = UnopenedSession("dbo.p_Count");
        // For a stored procedure the text is left unchanged, and "5" is stored as the integer 5
        // because of SqlDbType.Int.
        Assert.Throws<InvalidOperationException>(() => DbHelper.FillDataTable(session, QueryKind.WithOutput, new[] { "5" }, new[] { "@id" }, new[] { SqlDbType.Int }, ref returnValue));
        Assert.Equal("dbo.p_Count", session.Sql);
        Assert.Equal(5, session.Adapters["t"].SelectCommand.Parameters["@id"].Value);
        Assert.Throws<InvalidOperationException>(() => DbHelper.FillDataTable(session, QueryKind.WithOutput, null, null, null, ref returnValue));
        // After the call with no values, the cached adapter for "t" still has exactly one
        // parameter.
        Assert.Equal(1, session.Adapters["t"].SelectCommand.Parameters.Count);
        Assert.Throws<InvalidOperationException>(() => DbHelper.ExecuteNonQuery(session, ExecKind.ScalarWithOutput, new[] { "5" }, new[] { "@id" }, new[] { SqlDbType.Int }, ref returnValue));
        Assert.Throws<InvalidOperationException>(() => DbHelper.ExecuteNonQuery(session, ExecKind.ScalarWithOutput, null, null, null, ref returnValue));
        Assert.Equal("dbo.p_Count", session.Sql);
    }

    [Fact]
    public void Query_ValuesGoAsParametersInTurnAndMustMatchTheirCount()
    {
        int returnValue = 0;
        DbSession session = UnopenedSession("a=? AND b=?");
        // The "?" inside a value is not treated as a placeholder, because values are bound as
        // parameters and only the SQL text is rewritten.
        Assert.Throws<InvalidOperationException>(() => DbHelper.FillDataTable(session, QueryKind.Fill, new[] { "o'neil?", "z" }, null, null, ref returnValue));
        // Placeholders are renamed in order of appearance: the first "?" becomes @Condition0 and
        // the second @Condition1.
        Assert.Equal("a=@Condition0 AND b=@Condition1", session.Sql);
        Assert.Equal("o'neil?", session.Adapters["t"].SelectCommand.Parameters["@Condition0"].Value);
        Assert.Equal("z", session.Adapters["t"].SelectCommand.Parameters["@Condition1"].Value);
        session = UnopenedSession("a=?");
        Assert.Throws<InvalidOperationException>(() => DbHelper.ExecuteNonQuery(session, ExecKind.Scalar, new[] { "o'neil" }, null, null, ref returnValue));
        Assert.Equal("a=@Condition0", session.Sql);
        // One "?" with two values fails with a plain Exception rather than
        // InvalidOperationException, so the count check comes before the command runs.
        Exception e = Assert.Throws<Exception>(() => DbHelper.ExecuteNonQuery(UnopenedSession("a=?"), ExecKind.Scalar, new[] { "1", "2" }, null, null, ref returnValue));
        Assert.StartsWith("Error; DBMacro; ReplaceQuestion; ?の数と条件の数が一致していません。", e.Message);
    }

    [Theory]
    [InlineData(LogKind.Error, true)]
    [InlineData(LogKind._102_Information1, true)]
    [InlineData(LogKind.Info44_DB_SQLSuccess, false)]
    public void SqlLog_KeepsOnlyKindsAtOrAboveTheLevel(LogKind kind, bool kept)
    {
        ErrorLogger.LoggingEnabled = true;
        // The threshold is the level of _102_Information1 itself, so that kind is kept together
        // with Error, while Info44_DB_SQLSuccess is dropped.
        DbSession session = new DbSession { MinLogLevel = (int)LogKind._102_Information1, SessionId = Guid.NewGuid().ToString() };
        DbHelper.WriteLog(session, kind, LogCategory.Exception, LogDetail.None, "level", null);
        Assert.Equal(kept, LogText().Contains("SessionID=" + session.SessionId));
    }

    // ---- helpers ----

    [Fact]
    public void TextHelper_CutsEscapesAndRenames()
    {
        Assert.Equal("abc", TextHelper.Left("abcdef", 3));
        Assert.Equal("ab", TextHelper.Left("ab", 5));
        // Mid counts from 1: start 3 gives "cdef", and a start past the end gives "". Below, a
        // length running past the end is cut short, so Mid("abcdef", 5, 10) is "ef".
        Assert.Equal("cdef", TextHelper.Mid("abcdef", 3));
        Assert.Equal("", TextHelper.Mid("abcdef", 9));
        Assert.Equal("bcd", TextHelper.Mid("abcdef", 2, 3));
        Assert.Equal("ef", TextHelper.Mid("abcdef", 5, 10));
        Assert.Equal("ef", TextHelper.Right("abcdef", 2));
        // Quotes are doubled for SQL literals, and null passes through unchanged.
        Assert.Equal("O''Brien", TextHelper.EscapeSql("O'Brien"));
        Assert.Null(TextHelper.EscapeSql(null));
        // Only the file name is kept, and the suffix goes before the last extension: "a.tar" +
        // "_x" + ".gz".
        Assert.Equal("a.tar_x.gz", TextHelper.AppendBeforeExtension("C:/in/a.tar.gz", "_x"));
    }

    [Theory]
    [InlineData(null, DateDefaults.DateBound.Start, "1900/01/01")]
    [InlineData("", DateDefaults.DateBound.End, "2999/12/31")]
    [InlineData(" ", DateDefaults.DateBound.Start, " ")]
    public void DateDefaults_ReplaceOnlyNullOrEmpty(string date, DateDefaults.DateBound bound, string expected)
    {
        Assert.Equal(expected, DateDefaults.ResolveDateOrDefault(date, bound));
    }

    [Fact]
    public void PresentValue_DiscountsEachFlowFromTheFirstDate()
    {
        // Each flow is divided by 1.1 raised to the years since the first date: 110 a year later
        // is worth 100, which cancels the -100. Below, 121 two years later is worth 121/1.21.
        Assert.Equal(0.0, InterestCalculator.PresentValue(0.1, new[] { -100.0, 110.0 }, new[] { "2001-01-01", "2002-01-01" }), 9);
        Assert.Equal(-100.0 + 121.0 / 1.21, InterestCalculator.PresentValue(0.1, new[] { -100.0, 121.0 }, new[] { "2001-01-01", "2003-01-01" }), 9);
        // No flows give 0.
        Assert.Equal(0.0, InterestCalculator.PresentValue(0.1, new double[0], new string[0]));
    }

    [Fact]
    public void FileHelper_CopiesMovesAndDeletesReadOnly()
    {
        // The trailing separator lets dir + name form full paths in the calls below.
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(dir);
        File.WriteAllText(dir + "a.txt", "new");
        File.WriteAllText(dir + "b.txt", "old");
        // Copying onto an existing b.txt overwrites it.
        FileHelper.CopyFile(dir, "a.txt", dir, "b.txt");
        Assert.Equal("new", File.ReadAllText(dir + "b.txt"));
        FileHelper.MoveFile(dir, "b.txt", dir, "c.txt");
        Assert.False(File.Exists(dir + "b.txt"));
        // The two-argument MoveFile fails when the target c.txt already exists.
        Assert.Throws<IOException>(() => FileHelper.MoveFile(dir + "a.txt", dir + "c.txt"));
        File.SetAttributes(dir + "c.txt", FileAttributes.ReadOnly);
        // A read-only file is still deleted, and a missing one causes no error.
        FileHelper.DeleteFileIfExists(dir + "c.txt");
        FileHelper.DeleteFileIfExists(dir + "missing.txt");
        Assert.False(File.Exists(dir + "c.txt"));
        Directory.Delete(dir, true);
    }

    [Theory]
    [InlineData(@"C:\data", true, @"C:\data\")]
    [InlineData(@"C:\data\", true, @"C:\data\")]
    [InlineData("フォルダ　", false, "フォルダ　.")]
    [InlineData("data", false, "data")]
    public void FileHelper_NormalizePath(string directory, bool appendBackslash, string expected)
    {
        Assert.Equal(expected, FileHelper.NormalizePath(directory, appendBackslash));
    }

    [Fact]
    public void RegistryHelper_WritesAndReadsAndFailsOnMissingKey()
    {
        string key = @"Software\DataLibraryTests";
        RegistryHelper.WriteCurrentConfigValue(key, "Name", "value1");
        Assert.Equal("value1", RegistryHelper.ReadCurrentConfigValue(key, "Name"));
        // A missing value under an existing key reads as null.
        Assert.Null(RegistryHelper.ReadCurrentConfigValue(key, "Missing"));
        Microsoft.Win32.Registry.CurrentConfig.DeleteSubKey(key);
        // The current-user hive lacks the key, and a missing key throws NullReferenceException
        // rather than giving null.
        Assert.Throws<NullReferenceException>(() => RegistryHelper.ReadCurrentUserValue(key, "Name"));
    }

    [Fact]
    public void XmlSettingsLoader_FlattensElementsAndRefusesMissingFile()
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "<root><a>1</a><group><b>2</b><e/><a>3</a></group></root>");
        Hashtable values = new Hashtable();
        XmlSettingsLoader.LoadXmlSettings(path, values);
        File.Delete(path);
        // Every element is stored by its own name, whatever its nesting, so the later <a>
        // overwrites the earlier "1" with "3".
        Assert.Equal("3", values["a"]);
        Assert.Equal("2", values["b"]);
        // An element holding only child elements, and an empty element, both store "".
        Assert.Equal("", values["group"]);
        Assert.Equal("", values["e"]);
        // The file was deleted above, so loading it must throw exactly Exception.
        Assert.Throws<Exception>(() => XmlSettingsLoader.LoadXmlSettings(path, new Hashtable()));
    }
}
