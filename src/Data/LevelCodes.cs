// 定数クラス
namespace App.Data
{
    /// <summary>
    /// Named integers. DbHelper uses NotSet (-1) as the starting value of its adapter index and row
    /// count. UserAuthenticator compares row counts with Zero and One to tell a missing match from
    /// duplicates.
    /// </summary>
    public class LevelCodes
    {
        public static readonly int NotSet = -1;
        public static readonly int LevelZero = 0;
        public static readonly int LevelOne = 1;
        public static readonly int LevelTwo = 2;
        public static readonly int LevelThree = 3;
        public static readonly int LevelFour = 4;
        public static readonly int LevelFive = 5;

        public static readonly int Zero = 0;
        public static readonly int One = 1;
        public static readonly int Two = 2;
        public static readonly int Three = 3;
        public static readonly int Four = 4;
        public static readonly int Five = 5;

        public static readonly int OneHundred = 100;
        public static readonly int FiveHundred = 500;
        public static readonly int OneThousand = 1000;
    }
}
