/*
 * SQL prefixes that callers complete by appending a value. EnvironmentQuery and ColorQuery end in
 * '= ' and take a bare value. UserQuery and UserGroupQuery end in an opening quote, so the caller
 * appends the value and then the closing quote, as UserAuthenticator does.
 */
using System.Security.Principal;
using System.Data.SqlClient;
using System.DirectoryServices;

namespace App.Data
{
    public class SqlQueries
    {
        // M_Environmentから組織の環境設定を参照
        public static readonly string EnvironmentQuery = "SELECT * FROM M_Environment WHERE DeleteFlg = 'false' AND OrganizationSEQNo = ";


        // ユーザー情報取得SQL文
        public static readonly string UserQuery = "SELECT SEQNo, UserName, Password FROM M_User WHERE DeleteFlg = 'false' AND UserID = '";
        public static readonly string UserGroupQuery = "SELECT GroupSEQNo, OrganizationSEQNo FROM M_UserGroup WHERE DeleteFlg = 'false' AND  UserSEQNo = '";

        public static readonly string ColorQuery = "SELECT * FROM M_Color WHERE DeleteFlg = 'false' AND SEQNo=";
    }
}
