// 定数クラス
namespace App.Data
{
    public class ProgramCodes
    {
        /// <summary>
        /// DbHelper skips ? substitution when a session's SqlId equals Unlimited (-1).
        /// </summary>
        public static readonly int Unlimited = -1;
        public static readonly int ProgramCode = 260200001;
    }
}
