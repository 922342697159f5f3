/*
 * Hashtable key names; UserAuthenticator stores the user's sequence number under UserSeqNoKey.
 */
using System.Data.Common;


namespace App.Data
{
    public class SessionKeys
    {
        public static string MaskValue = "*****";
        public static string OrganizationSeqNoKey = "OrganizationSEQNo";
        public static string UserSeqNoKey = "UserSEQNo";

    }
}
