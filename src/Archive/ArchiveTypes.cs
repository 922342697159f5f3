/*
 * Declares App.Archive's states, error codes, modes and constants as plain values, with no logic
 * or shared state. The result, extraction, strength and open-mode enums and the constants class
 * are COM-visible, while the read, write and error-code enums stay internal. Because several
 * members share a value, turning a number back into a name can give either alias.
 */
using System.Runtime.InteropServices;

namespace App.Archive
{
    internal enum ReadState
    {
        Initial = 0,
        Reading = 1,
        Buffered = 2,
        Finished = 3,
    } // End Enumeration

    internal enum WriteState
    {
        Initial = 0,
        Writing = 1,
        Flushed = 2,
    } // End Enumeration

    [ComVisible(true)]
    public enum ArchiveResult
    {
        Success = 0,
        Failure = 1,
    } // End Enumeration

    internal enum ArchiveErrorCode
    {
        /// <summary>
        /// Codes start at 1950, so default(ArchiveErrorCode), which is 0, matches none of the named
        /// members.
        /// </summary>
        DiskFull = 1950,
        ReadOnly = 1951,
        Locked = 1952,
    } // End Enumeration

    /// <summary>
    /// 压缩相关常量
    /// </summary>
    [ComVisible(true)]
    public static class ArchiveConstants
    {
        public const int DefaultVersion = 15;
        public const int MaxVersion = 15;
        public const int ZeroFlag = 0;
        public const int OneFlag = 1;
        public const int TwoFlag = 2;
        public const int MinusTwoFlag = -2;
        public const int MinusThreeFlag = -3;
        public const int MinusFiveFlag = -5;
        /// <summary>
        /// BufferLimit is sixteen blocks: 16 × 1024 = 16384.
        /// </summary>
        public const int BufferLimit = 16384;
        public const int BlockSize = 1024;
    } // Class

    [ComVisible(true)]
    public enum ExtractMode
    {
        Default = 0,
        Skip = 1,
        Overwrite = 2,
        Rename = 3,
        Prompt = 4,
    } // End Enumeration

    /// <summary>
    /// Pairs such as NameDefault and NameAlias share a value, so they compare equal and ToString
    /// may print either name.
    /// </summary>
    [ComVisible(true)]
    public enum ZipStrength
    {
        NameDefault = 0,
        NameAlias = 0,
        SizeDefault = 1,
        SizeAlias = 1,
        DateDefault = 2,
        DateModified = 3,
        DateCreated = 4,
        DateAccessed = 5,
        AttributeDefault = 6,
        AttributeAlias = 6,
        CrcDefault = 7,
        CrcCheck = 8,
        CommentDefault = 9,
        CommentAlias = 9,
    } // End Enumeration

    [ComVisible(true)]
    public enum OpenMode
    {
        Create = 0,
        Append = 1,
        Update = 2,
    } // End Enumeration

} // End Namespace
