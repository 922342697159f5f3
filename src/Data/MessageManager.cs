/*
 * Holds UI strings in English and Japanese, keyed by integer id, in one static instance. Create
 * must run once before any lookup: it builds the instance, registers every string through
 * RegisterMessages, then picks the language from the current culture. Single strings and string
 * arrays live in separate per-language tables, and GetMessage and GetMessageLines read whichever
 * table matches CurrentLanguage.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;
using System.Globalization;
namespace App.Data
{
    /// <summary>
    /// メッセージ管理
    /// </summary>
    public class MessageManager
    {
        /// <summary>
        /// メッセージ一覧
        /// また、日本語、英語を定義
        /// </summary>
        public enum    Language {    Japanese = 1041, English = 1033}
        /// <summary>
        /// Null until Create runs; every Add and Get method dereferences it, so calling them before
        /// Create throws NullReferenceException.
        /// </summary>
        public static MessageManager Instance = null;

        /// <summary>
        /// The outer key is the language and the inner key is the message id; the constructor
        /// creates both languages, so lookups never miss the outer key.
        /// </summary>
        public Dictionary<Language, Dictionary<int, string> > Messages = new Dictionary<Language, Dictionary<int, string>>();  //メッセージ文を定義
        /// <summary>
        /// Same layout as Messages, but each id maps to an ordered array, such as a set of column
        /// headings.
        /// </summary>
        public Dictionary<Language, Dictionary<int, string[]> > MessageLines = new Dictionary<Language, Dictionary<int, string[]>>();//エラーダイアログ文を定義
        /// <summary>
        /// メッセージ設定用コンストラクタ
        /// </summary>
        public MessageManager()
        {
            // Both language tables must exist before RegisterMessages runs, because AddMessage
            // writes to both of them.
            Messages[Language.Japanese] = new Dictionary<int, string>();
            MessageLines[Language.Japanese] = new Dictionary<int, string[]>();
            Messages[Language.English] = new Dictionary<int, string>();
            MessageLines[Language.English] = new Dictionary<int, string[]>();
        }
        /// <summary>
        /// Auto makes SetLanguage derive the language from the current culture; the other values
        /// share Language's numbers so they can be cast directly.
        /// </summary>
        public enum LanguageOption
        {
            Auto = 0,
            Japanese = 1041,
            English = 1033,
         } 
        
        public static void Create()
        {
            // Throws on a second call, so Instance is built and filled only once.
            if (MessageManager.Instance != null)
            {
                throw new Exception("Error; CaD_MessageManager.Create() ; 既に作成されています。2回もよびださないでください。");
            }


            //インスタンスを作成する;
            MessageManager.Instance = new MessageManager();
            //メッセージを設定する
            RegisterMessages();

            SetLanguage(LanguageOption.Auto);

        }
        /// <summary>
        /// Starts as English until SetLanguage changes it; the setter takes any Language value
        /// without checks.
        /// </summary>
        private static Language currentLanguage = Language.English;
        public static Language CurrentLanguage
        {
            set { MessageManager.currentLanguage = value; }
            get { return MessageManager.currentLanguage; }

        }

        /// <summary>
        /// ダイアログ出力時の出力言語を設定する
        /// </summary>
        /// <param name="lcid"></param>
        public static void SetLanguage(MessageManager.LanguageOption lcid)
        {
            if(lcid == LanguageOption.Auto){
                // Casts the culture's LCID straight to Language, and the next check turns anything
                // but 1041 into English; for example, LCID 1031 yields English and 1041 yields
                // Japanese.
                MessageManager.CurrentLanguage = (Language)(System.Globalization.CultureInfo.CurrentCulture.LCID);
                if (MessageManager.CurrentLanguage != Language.Japanese)
                {
                    MessageManager.CurrentLanguage = Language.English;
                }

            }else{
                // An explicit option is cast by value, which works because LanguageOption.Japanese
                // and English use the same numbers as Language.
                MessageManager.CurrentLanguage = (Language)lcid;
            }
        }

        /// <summary>
        /// メッセージを追加する。
        /// </summary>
        public static void AddMessage(int messageid, string english, string japan)
        {
            // Dictionary.Add throws ArgumentException on a duplicate id; English is added first,
            // so a duplicate found only in the Japanese table leaves the new English entry in
            // place.
            MessageManager.Instance.Messages[Language.English].Add(messageid, english);
            MessageManager.Instance.Messages[Language.Japanese].Add(messageid, japan);
        }

        /// <summary>
        /// エラーダイアログのメッセージを追加する
        /// </summary>

        public static void AddMessageLines(int eid, string[] english, string[] japan)
        {
            // Same duplicate-id rule as AddMessage; the arrays are stored by reference, so later
            // changes to them change the stored text.
            MessageManager.Instance.MessageLines[Language.English].Add(eid, english);
            MessageManager.Instance.MessageLines[Language.Japanese].Add(eid, japan);
        }

        /// <summary>
        /// messageidのメッセージを取得する
        /// </summary>
        /// <param name="messageid"></param>
        /// <returns></returns>
        public static string GetMessage(int messageid)
        {
            // Throws KeyNotFoundException for an id that was never registered; nothing falls back
            // to the other language.
            return MessageManager.Instance.Messages[MessageManager.CurrentLanguage][messageid];
        }

        /// <summary>
        /// ErrorDialogのメッセージを取得する
        /// </summary>
        /// <param name="messageid"></param>
        /// <returns></returns>
        public static string[] GetMessageLines(int messageid)
        {
            // Indexes line up across languages; for example, id 1089 gives index 0 as "Allow" or
            // "許可", depending on CurrentLanguage.
            return MessageManager.Instance.MessageLines[CurrentLanguage][messageid];
        }

        /// <summary>
        /// メッセージを定義する。
        /// </summary>
        public static void RegisterMessages()
        {
            // Ids must be unique within each table, but Messages and MessageLines keep separate
            // keys, so one number could appear in both.
            AddMessage(2011, "The Workbook does not exist", "ワークブックが存在しません。");
            AddMessage(2012, "Microsoft Excel Workbook (*.xlsx)|*.xlsx", "Excel ブック(*.xlsx)|*.xlsx");
            AddMessage(2013, "Save As", "名前をつけて保存");
            AddMessage(2014, "[", "[");
            AddMessage(2015, "]", "]");
            AddMessage(2016, " has saved.", "に保存しました。");

            AddMessage(2017, "Please execute after closing a workbook. ", "ワークブックを閉じてから実行して下さい。");
            AddMessage(2018, "Two or more workbooks cannot be displayed. ", "2つ以上のワークブックは表示できません。");
            AddMessage(2019, "Do you display a 'workbook'? ", "「ワークブック」を表示しますか？");

            AddMessage(2020, "Cautions : If you push on a [Yes] button, it will output a [user.config] file to the following folders.", "注意：「はい(Y)」ボタンを押すと、以下のフォルダーに「user.config」ﾌｧｲﾙが出力されます。");
            AddMessage(2021, "Do you display BelvoNex's site?", "gartelixのホームページを表示しますか？");

            AddMessage(2030, "Version Information", "バージョン情報");
            AddMessage(2031, "Product", "製品名");
            AddMessage(2032, "Version", "バージョン");
            AddMessage(2033, "Company", "会社名");

            AddMessage(2040, "User Account", "ユーザアカウント情報表示");

            AddMessage(2041, "Can not get an information.", "データを取得できませんでした。");
            AddMessage(2042, "It will drill down, if a member and an affiliation group are double-clicked.", "メンバー、所属グループをダブルクリックをするとドリルダウンします。");
            AddMessage(2043, "Can not view this member.", "このメンバーを表示できません。");
            AddMessage(2044, "(Specification: Since giving all the user indication takes time.)", "（仕様:全ユーザ表示するのに時間がかかるため。）");
            AddMessage(2045, "WellKnown has no member and belonging group.", "WellKnownには、メンバー、所属グループはありません。");

            AddMessage(2046, "Type", "タイプ");
            AddMessage(2047, "Member", "メンバー");
            AddMessage(2048, "Details", "詳細");
            AddMessage(2049, "Belonging group", "所属するグループ");
            AddMessage(2050, "History", "履歴");
            AddMessage(2051, "Message", "メッセージ");
            AddMessage(2052, "Account Name(BuiltIn)", "アカウント名\r\n(BuiltIn修正)");

            AddMessage(2053, "Domain or Local", "ドメイン or ローカル");
            AddMessage(2054, "Domain or Local", "ドメイン or ローカル");
            AddMessage(2055, "Domain", "ドメイン");
            AddMessage(2056, "Local", "ローカル");

            // アクセス許可の主表（許可の種類）と子表（許可・拒否）の見出し
            AddMessageLines(1088, new string[] { "Full Control", "Modify", "Read & Execute", "List Folder Contents", "Read", "Write", "Special Permissions" },
                                  new string[] { "フル コントロール", "変更", "読み取りと実行", "フォルダーの内容の一覧表示", "読み取り", "書き込み", "特殊なアクセス許可" });
            AddMessageLines(1089, new string[] { "Allow", "Deny" }, new string[] { "許可", "拒否" });

        }
    }
}
