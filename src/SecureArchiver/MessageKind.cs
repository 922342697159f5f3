namespace SecureArchiver
{
    /// <summary>
    /// 枚举通知类型
    /// </summary>
    public enum MessageKind
    {
        /// <summary>
        /// Added is 0, so an unset MessageKind reads as Added.
        /// </summary>
        Added = 0,
        Removed = 1,
        Changed = 2,
        Moved = 3,
        Renamed = 4,
        Opened = 5,
        Closed = 6,
    } // End Enumeration

    /// <summary>
    /// 通知回调
    /// </summary>
    public delegate void ProgressCallback(MessageKind notifyType, object objNotify);

} // End Namespace
