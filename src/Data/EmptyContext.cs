/*
 * Declares passive data types for App.Data: an empty class whose constructor does nothing, structs
 * that each wrap one public string field, and enums. The enums cover lookup status, read/write
 * mode, log kinds and categories, connection slots, query and execution kinds, and transaction
 * modes. None of them holds logic. Several enums give two names the same value, and many rely on
 * implicit numbering. Inserting or reordering members therefore changes the numbers that are
 * stored or compared elsewhere.
 */
using System;

using App.Matching;
using App.Archive;

namespace App.Data
{
    public class EmptyContext
    {
        public EmptyContext()
        {
        } // End Sub
    }



    /// <summary>
    /// Like each struct below, this wraps a single string; a default instance has the field set to
    /// null.
    /// </summary>
    public struct AccountQuery
    {
        public string Filter;


    } // End Structure

    public struct LabelHolder
    {
        public string Label;


    } // End Structure

    /// <summary>
    /// 枚举状态
    /// </summary>
    public enum LookupStatus
    {
        /// <summary>
        /// Members after Idle number upward by one, so Running is 2 and BuiltIn is 17.
        /// </summary>
        Idle = 0,
        Starting,
        Running,
        Pausing,
        Paused,
        Resuming,
        Stopping,
        Stopped,
        Faulted,
        AppUserID,
        AppUserName,
        LocalUser,
        LocalGroup,
        Unknown,
        Empty,
        Invalid,
        WellKnown,
        BuiltIn
    } // End Enumeration

    public struct TokenHolder
    {
        public string Name;


    } // End Structure

    public struct NameHolder
    {
        public string Text;


    } // End Structure

    public struct AccountInfo
    {
        public string Value;


    } // End Structure

    public struct TitleHolder
    {
        public string Title;


    } // End Structure

    public struct NoteHolder
    {
        public string Note;


    } // End Structure

    public struct LoginInfo
    {
        public string Count;


    } // End Structure

    public struct PasswordInfo
    {
        public string Index;


    } // End Structure

    public struct DistinguishedNameSource
    {
        public string Row;


    } // End Structure

    public struct ObjectNameResult
    {
        public string Column;


    } // End Structure

    public struct ComputerInfo
    {
        public string Key;


    } // End Structure

    public struct LookupOptions
    {
        public string Body;


    } // End Structure

    public struct PathHolder
    {
        public string Path;


    } // End Structure

    public struct DomainInfo
    {
        public string Code;


    } // End Structure

    public struct MachineInfo
    {
        public string Size;


    } // End Structure

    public struct DirectoryContext
    {
        public string Tag;


    } // End Structure

    public struct ResolvedName
    {
        public string Name;


    } // End Structure

    /// <summary>
    /// 枚举读写模式
    /// </summary>
    public enum Mode
    {
        Read = 0,
        Write = 1,
    } // End Enumeration

    public enum LogKind
    {
        Ok = 0,
        Informational = 101,
        SwitchingProtocols = 102,
        Created = 201,
        Redirect = 301,
        // DbHelper.WriteLog は (int)kind >= MinLogLevel の種別を記録するので、重い種別ほど大きい値にする
        Info48_DB_TransactionBegin = 10,
        Info44_DB_SQLSuccess = 20,
        _102_Information1 = 30,
        Error40_DB_SQLFailure = 40,
        Error = 50,
    } // End Enumeration

    public enum ConnectionSlot
    {
        /// <summary>
        /// Priority names overlap the slot indexes: Normal and SystemDb are both 0, Elevated and
        /// UserDb 1, High and ApplicationDb 2, and Critical and UserKeyDb 3. Each of these pairs
        /// compares equal.
        /// </summary>
        Lowest = -2,
        Low = -1,
        Normal = 0,
        Elevated = 1,
        High = 2,
        Critical = 3,
        // ConnectionInfo[] (長さ ConnectionSlots.ConnectionSlotCount) の添字
        SystemDb = 0,
        UserDb = 1,
        ApplicationDb = 2,
        UserKeyDb = 3,
        // システムDBの接続しか無いうちに使うので、システムDBを指す
        LogServer = SystemDb,
        /// <summary>
        /// Both names resolve to 0, like LogServer and Normal.
        /// </summary>
        _001_System = SystemDb,
        _002_EAPDB_System = SystemDb,
        // 添字ではない
        None = -3,
        /// <summary>
        /// None is -3 and BySeqNo is -4, below Lowest at -2, so neither collides with a priority or
        /// an index.
        /// </summary>
        BySeqNo = -4,
    } // End Enumeration

    public enum LogCategory
    {
        BadRequestLine = 1101,
        BadRequestHeader = 1102,
        ConnectionClosed = 1211,
        ConnectionReset = 1212,
        ConnectionAborted = 1221,
        ConnectionTimeout = 1222,
        ProtocolViolation = 1300,
        ProtocolUpgrade = 1301,
        ProtocolRedirect = 1302,
        AuthRequired = 1410,
        AuthFailed = 1411,
        AuthExpired = 1412,
        ForbiddenAccess = 1420,
        ForbiddenResource = 1421,
        ForbiddenHost = 1422,
        NotFoundPath = 1901,
        NotFoundEntry = 1902,
        ConflictState = 2001,
        ConflictVersion = 2002,
        ServerFault = 2111,
        ServerUnavailable = 2112,
        ServerTimeout = 2121,
        ServerCapacity = 2131,
        LimitExceeded = 2201,
        LimitRate = 2202,
        LimitSize = 2203,
        QuotaExceeded = 2301,
        UnknownError = 2901,
        CancelledByUser = 3101,
        CancelledBySystem = 3102,
        DeviceMissing = 3201,
        DeviceBusy = 3202,
        DeviceLocked = 3211,
        DeviceOffline = 3221,
        MediaMissing = 3301,
        MediaCorrupt = 3302,
        IoFailure = 3901,
        DataMissing = 4101,
        DataInvalid = 4102,
        DataTruncated = 4103,
        ProxyError = 8002,
        ShutdownPending = 9001,
        RetryLater = 9501,
        RetryNow = 9502,
        RetryNever = 9503,
        /// <summary>
        /// Members without initializers continue from RetryNever 9503: Exception is 9504 and
        /// _2112_GetCacheSQL1 is 9516. The number in a name like _2001_ConnectionString is
        /// therefore not its value.
        /// </summary>
        Exception,
        DataNotFound,
        DirectoryNotFound,
        SettingsFileNotFound,
        Info4_DBMACRO_OffLine_Data,
        Info5_DBMACRO_Execute_Data,
        Info9_DBMACRO_BeginTran_Sub,
        Info10_DBMACRO_CommitRollBack_Sub,
        Info11_DBMACRO_CommitRollBack_Sub,
        Info12_DBMACRO_Commit_Data,
        _2001_ConnectionString,
        _2002_StartProcess,
        _2112_GetCacheSQL1,
    } // End Enumeration

    public enum LogDetail
    {
        None = 0,
        Primary = 1101001,
        Secondary = 1101002,
        Tertiary = 2101001
    } // End Enumeration

    public enum QueryKind
    {
        /// <summary>
        /// Implicit numbering runs from Debug 0 to StoredProcedure 6, and WithOutput shares 6.
        /// </summary>
        Debug = 0,
        Info,
        Warning,
        Fill,
        NonQuery,
        Sql,
        StoredProcedure,
        // 出力(戻り値)付きはストアドプロシージャとして実行する
        WithOutput = StoredProcedure
    } // End Enumeration

    public enum ExecKind
    {
        /// <summary>
        /// Values run from Off 0 to StoredProcedure 3, and ScalarWithOutput shares 3.
        /// </summary>
        Off = 0,
        On,
        Scalar,
        StoredProcedure,
        // 出力(戻り値)付きはストアドプロシージャとして実行する
        ScalarWithOutput = StoredProcedure
    } // End Enumeration

    public enum TransactionMode
    {
        /// <summary>
        /// Numbering differs from QueryKind: Sql is 4 and StoredProcedure 5 here, against 5 and 6
        /// there. Casting between the two enums by value therefore pairs mismatched names.
        /// </summary>
        Start = 0,
        Middle,
        End,
        none,
        Sql,
        StoredProcedure
    } // End Enumeration

} // End Namespace
