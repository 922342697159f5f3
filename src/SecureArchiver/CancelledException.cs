using System;

namespace SecureArchiver
{
    /// <summary>
    /// 書庫処理がキャンセルされた
    /// </summary>
    public class CancelledException : Exception
    {
        public CancelledException()
            : base("キャンセルされました。")
        {
        }
    } // Class

} // End Namespace
