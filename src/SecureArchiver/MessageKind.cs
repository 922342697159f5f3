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
        /// <summary>
        /// エラーメッセージ表示(引数:Exception)
        /// </summary>
        ShowErrorMessageBox = 7,
        /// <summary>
        /// メッセージ表示(引数:string)
        /// </summary>
        ShowMessageBox = 8,
        /// <summary>
        /// 情報メッセージ表示(引数:string)
        /// </summary>
        ShowMessageToInfoBox = 9,
        /// <summary>
        /// ファイル単位の進捗(引数:int 0～100)
        /// </summary>
        ShowFileBar = 10,
        /// <summary>
        /// 合計の進捗(引数:int 0～100)
        /// </summary>
        ShowTotalBar = 11,
        /// <summary>
        /// 情報ボックスへの表示(引数:string)
        /// </summary>
        ShowMessageInfo = 12,
        /// <summary>
        /// 画面状態の切替
        /// </summary>
        ShowActionView = 13,
    } // End Enumeration

    /// <summary>
    /// 通知回调
    /// </summary>
    public delegate void ProgressCallback(MessageKind notifyType, object objNotify);

} // End Namespace
