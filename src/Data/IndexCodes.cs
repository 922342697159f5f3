// 定数クラス
namespace App.Data
{
    /// <summary>
    /// Named integer constants. The Value and Index series hold the same numbers 0 to 5, and NotSet
    /// is -1. Neither series is referenced by the data-access code above, which takes NotSet from
    /// LevelCodes.
    /// </summary>
    public class IndexCodes
    {
        public static readonly int NotSet = -1;
        public static readonly int Value0 = 0;
        public static readonly int Value1 = 1;
        public static readonly int Value2 = 2;
        public static readonly int Value3 = 3;
        public static readonly int Value4 = 4;
        public static readonly int Value5 = 5;

        public static readonly int Index0 = 0;
        public static readonly int Index1 = 1;
        public static readonly int Index2 = 2;
        public static readonly int Index3 = 3;
        public static readonly int Index4 = 4;
        public static readonly int Index5 = 5;
    }
}
