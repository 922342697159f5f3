/*
 * Shared integer defaults. Failure and Unknown are both -1, and Zero and InitialAffect are both 0.
 */
using System.Data.SqlClient;

namespace App.Data
{
    public static class DefaultValues
    {
        public static readonly int Zero = 0;
        public static readonly int Failure = -1;
        public static readonly int Unknown = -1;
        public static readonly int InitialAffect = 0;
    }
}
