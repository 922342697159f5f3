/*
 * Checks a login against M_User and M_UserGroup through the LogServer connection slot.
 * Authenticate looks up the user by the escaped ID and requires exactly one row. It then compares
 * the supplied password with the decrypted stored one and requires exactly one group row. Each
 * failure sets a user-facing message and returns false, and settingsTable is written only after
 * every check has passed.
 */
using System.Collections;
using System.Security.Principal;
using System.Data;
using System.Data.SqlClient;
using System.DirectoryServices;

namespace App.Data
{
    public partial class UserAuthenticator : MacroCache
    {
        /// <summary>
        /// Passes the request identity and both hashtables to Initialize, whose argument order
        /// differs from this constructor's.
        /// </summary>
        public UserAuthenticator( string ipAddress, string sessionId, string userId, string browserId, string formCode, Hashtable settings, Hashtable session )
        {
            Initialize( settings, session, ipAddress, sessionId, userId, browserId, formCode );
        }


        // ログイン成功の場合はtrue、失敗の場合はfalse
        public bool Authenticate( string userId, string password, ref string message )
        {
            //Login_M_Userからログインできるかチェックする
            string SEQNo = "";

            //以下、渡されたユーザーIDからSEQNoを拾ってきて、そのSEQNoにログインパスワードを比較する
            string UserID = TextHelper.EscapeSql( userId );
            // The escaped ID goes between the quote that ends UserQuery and the closing quote
            // appended here, and the rows are loaded as table DT_M_USER.
            DataTable UserTable = FetchTable( ConnectionSlot.LogServer, SqlQueries.UserQuery + UserID + "';", "DT_M_USER" );

            // 該当なしの場合
            if ( UserTable.Rows.Count == LevelCodes.Zero )
            {
                message = "ユーザーID が存在しません。もう一度入力するか、システム管理者にユーザIDを確認してください。";
                return false;

            }
            else if ( UserTable.Rows.Count != LevelCodes.One )
            {
                message = "ユーザーID が重複しています。システム管理者にユーザIDを確認してください。; Count=" + UserTable.Rows.Count;
                return false;
            }

            // ログインで使われるユーザ認証用パスワードを取得
            string DecryptedPassword = PasswordHasher.Decrypt( UserTable.Rows[0]["Password"].ToString() );


            // パスワードが一致しない場合（パスワードが空文字であった場合も含む）
            if ( password != DecryptedPassword )
            {
                message = "パスワードが一致しません。もう一度入力するか、システム管理者にパスワードをリセットしてもらってください。";
                return false;
            }

            // ここまできた場合は、M_User共通情報の認証処理は完了しているので、各アプリケーション個人の認証処理を行う。

            //基本ユーザ（無いことは無いはず）
            SEQNo = UserTable.Rows[0]["SEQNo"].ToString();

            // M_User・M_UserGroupからユーザーグループ情報を取得する
            DataTable UserGroupTable = FetchTable( ConnectionSlot.LogServer, SqlQueries.UserGroupQuery + SEQNo + "';", "DT_M_UserGroup" );
            if ( UserGroupTable.Rows.Count == LevelCodes.Zero )
            {
                message = "組織ID(M_UserGroup) が存在しません。もう一度入力するか、システム管理者にユーザIDを確認してください。";
                return false;
            }
            else if ( UserGroupTable.Rows.Count != LevelCodes.One )
            {
                message = "組織ID(M_UserGroup) が存在しません。もう一度入力するか、システム管理者にユーザIDを確認してください。; Count=" + UserGroupTable.Rows.Count;
                return false;
            }

            // 個人のユーザーIDをセット
            settingsTable[SessionKeys.UserSeqNoKey] = SEQNo;

            // ユーザーID、ユーザー名、グループ・組織情報をセットする
            settingsTable["UserID"] = userId;
            settingsTable["UserName"] = UserTable.Rows[0]["UserName"].ToString();
            settingsTable["GroupSEQNo"] = UserGroupTable.Rows[0]["GroupSEQNo"].ToString();
            settingsTable["OrganizationSEQNo"] = UserGroupTable.Rows[0]["OrganizationSEQNo"].ToString();

            return true;
        }


    }
}
