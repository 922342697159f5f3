/*
 * Runs a fixed sequence of App.Data calls and prints each result to the console. It fetches
 * message 2030 once in Japanese and once in English, then fills a Hashtable with connection
 * settings and reads the system database slot from it. Next it splits a UNC path and lists server
 * details and shares for the machine it runs on. Last, it looks up one account given as
 * DOMAIN\name. MessageManager.Create is called before any language is set or any message is read.
 */
using System;
using System.Collections;
using App.Data;

namespace Examples
{
    /// <summary>
    /// データ ライブラリ(App.Data)の使い方の例
    /// </summary>
    static class Program
    {
        static void Main()
        {
            // メッセージ カタログ(日本語と英語)
            MessageManager.Create();
            // The same message id is read under each language, so the two lines show the catalog's
            // two translations side by side.
            MessageManager.SetLanguage(MessageManager.LanguageOption.Japanese);
            Console.WriteLine("2030 (ja): " + MessageManager.GetMessage(2030));
            MessageManager.SetLanguage(MessageManager.LanguageOption.English);
            Console.WriteLine("2030 (en): " + MessageManager.GetMessage(2030));

            // 実行ファイルと同じフォルダーの設定ファイルから作った接続情報
            Hashtable settings = new Hashtable();
            ConnectionSetup.InitConnectionInfos(settings);
            // The "DBMacro_ConnectionInfos" entry holds a ConnectionInfo[] that is indexed by the
            // ConnectionSlot value cast to int. It exists only after InitConnectionInfos has
            // filled the table, so the call on the line before must come first.
            ConnectionInfo system = ((ConnectionInfo[])settings["DBMacro_ConnectionInfos"])[(int)ConnectionSlot.SystemDb];
            Console.WriteLine("SystemDb: " + settings["EAPDB_System_DBNameForInfomation"] + " (" + RuntimeSettings.GetApplicationName() + ")");
            Console.WriteLine("  " + system.ConnectionString);

            // UNC パスの分解と、このコンピューターの共有とサーバー情報(netapi の代わり)
            ShareHelper.ParsedSharePath parsed = ShareHelper.ParseSharePath(@"\\fileserver\public\reports\2026");
            Console.WriteLine("host=" + parsed.Host.Key + " share=" + parsed.ShareName + " root=" + parsed.RootPath);
            // The key is this machine's name, so GetServerInfo and EnumerateShares both query the
            // local computer.
            ComputerInfo computer = new ComputerInfo { Key = Environment.MachineName };
            ShareHelper.ServerInfo101 server = ShareHelper.GetServerInfo(computer);
            Console.WriteLine("server " + server.ServerName + ": " + server.Comment);
            foreach (ShareHelper.ShareInfo1 share in ShareHelper.EnumerateShares(computer))
            {
                Console.WriteLine("  share " + share.NetName + ": " + share.Remark);
            }

            // DOMAIN\name でのアカウント検索(ディレクトリの代わり)
            AccountQuery query = new AccountQuery { Filter = @"EXAMPLE\tyamada" };
            DirectoryAccount account = AccountResolver.GetNTAccountPropertyByNTAccount(AccountResolver.NameFormat.Full, query, new LookupOptions { Body = "" });
            Console.WriteLine(query.Filter + ": " + account.FullName.Title + ", " + account.Description.Note + ", " + account.Sid.Value);
        }
    }
}
