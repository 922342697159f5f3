/*
 * Collects identity data for a directory account and answers questions about it. The account can
 * come from an LDAP search result, from a bound DirectoryEntry, or from an NtAccountResolver
 * record. Each getter switches on the source the last setter chose. Static hashtables, guarded by
 * monitors, memoize account lookups by key or by query. ConnectionSetup reads the system database
 * settings from an XML file beside the assembly and decrypts the stored passwords. It fills a
 * shared array of connection slots, then reads one environment row that supplies the user and
 * application database connections, working folders and colours. The remaining classes are small
 * helpers for text slicing, date defaults, files, registry values and discounting cash flows.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.DirectoryServices;
using System.Threading;

namespace App.Data {
    /// <summary>
    /// AD(Active Directory)とNT(WindowsNT用認証方法)双方の識別子情報を収集および
    /// 管理する目的で設計されています。
    /// </summary>
    public partial class DirectoryAccount : IDisposable {
        /// <summary>
        /// AD(Active Directory)の場合は最初に、SearchResultを指定して初期化される必要があります。
        /// NT(WindowsNT用認証方法)の場合は最初に、DirectoryEntryを指定して初期化される必要があります。
        /// </summary>
        private SearchResult searchResult;
        /// <summary>
        /// Assigned only by SetFromEntry and read by the Entry branches of the getters. Dispose
        /// disposes it, so an entry handed to SetFromEntry becomes unusable once this object is
        /// disposed.
        /// </summary>
        private DirectoryEntry directoryEntry;
        /// <summary>
        /// Assigned only by SetFromEntry. In Entry mode it supplies Domain and the computer key for
        /// the local group lookups. The Search branches of GetGroups and GetMemberOf also pass it
        /// to CollectProperty, which does not read it.
        /// </summary>
        private NameHolder domainInfo;
        /// <summary>
        /// Lazy cache for GetGroups. Null means not read yet. Every setter clears it, so the next
        /// call reads the list for the new account.
        /// </summary>
        private ArrayList groups = null;//AD(Active Directory)を前提としている
        /// <summary>
        /// Lazy cache for GetMemberOf, cleared by every setter in the same way as groups.
        /// </summary>
        private ArrayList memberOf = null;//AD
        /// <summary>
        /// Supplies Identity, AccountName, Domain, SchemaClass and Sid in Unset mode, and most of
        /// them in Search mode. SetFromEntry leaves it untouched, because the Entry branches never
        /// read it.
        /// </summary>
        private NtAccountResolver record = null;
        /// <summary>
        /// A new instance starts at None, and every getter that switches on it throws in that
        /// state. Only the setters move it to Unset, Search or Entry.
        /// </summary>
        private AccountSource source = AccountSource.None;
        /// <summary>
        /// Shared by all instances. GetEveryoneEntry builds it on first use, and it is then reused
        /// for the rest of the process.
        /// </summary>
        private static string cachedEveryone;

        /// <summary>
        /// 保持しているDirectoryEntryを解放します。
        /// </summary>
        public void Dispose()
        {
            // Only the entry is released. The search result and the resolver record are left to
            // the garbage collector.
            if (directoryEntry != null)
            {
                directoryEntry.Dispose();
            }
        }
        /// <summary>
        /// 現在の設定元の種類を取得します。
        /// </summary>
        /// <returns></returns>
        public AccountSource GetSource()
        {
            // Returns None until one of the setters has run.
            return source;
        }
        /// <summary>
        /// SetRecordメソッドであり、設定初期化用メソッドです。
        /// 初期化前は全て使用できません。新規に作成した場合、原則すぐにセットメソッドを
        /// 一つ呼び出して初期化することで、使用が可能になります。必ずしも全ての
        /// メソッド、プロパティーが使用できません。初期化された
        /// プロパティのみが使用できます。
        /// </summary>
        public void SetRecord(NameHolder domain, AccountInfo account)
        {
            //NT用のSetRecord
            NtAccountResolver accountRecord = new NtAccountResolver(domain, account);
            // Delegates so that both NT overloads reset the object in the same way.
            SetRecord(accountRecord);
        }
        /// <summary>
        /// SetRecordメソッドであり、設定初期化用メソッドです。
        /// 初期化前は全て使用できません。新規に作成した場合、原則すぐにセットメソッドを
        /// 一つ呼び出して初期化することで、使用が可能になります。必ずしも全ての
        /// メソッド、プロパティーが使用できません。初期化された
        /// プロパティのみが使用できます。
        /// </summary>
        public void SetRecord(NtAccountResolver accountRecord)
        {
            // Only source, record and the two lists change here. Any earlier search result or
            // entry stays as it was; clearing both lists makes GetGroups and GetMemberOf read
            // again for the new account.
            source = AccountSource.Unset;
            record = accountRecord;
            groups = null;
            memberOf = null;
        }
        /// <summary>
        /// SetFromSearchメソッドであり、設定初期化用メソッドです。
        /// 初期化前は全て使用できません。作成した場合、原則すぐにセットメソッドを
        /// 一つ呼び出して初期化することで、使用が可能になります。必ずしも全ての
        /// メソッド、プロパティーが使用できません。初期化された
        /// プロパティのみが使用できます。
        /// </summary>
        public void SetFromSearch(System.DirectoryServices.SearchResult result)
        {
            // The mode is switched before the null check. When null is passed, the exception
            // leaves the mode at Search while searchResult keeps whatever it held before.
            source = AccountSource.Search;
            if (result == null)
            {
                throw new Exception("CaD_NTAccountProperty.SetAD; SearchResultにNullが指定されました。");
            }
            searchResult = result;
            // The record is rebuilt from the same result, so Identity, AccountName, Domain and
            // SchemaClass in Search mode resolve through the same resolver path as in Unset mode.
            record = new NtAccountResolver(result);
            groups = null;
            memberOf = null;
        }
        /// <summary>
        /// 指定したDirectoryEntryが内部的な実体となっているか確認します。
        /// </summary>
        /// <param name="entry">確認したいDirectoryEntry</param>
        /// <returns>内部の実体が存在する場合はTRUE</returns>
        private bool HasNativeObject(DirectoryEntry entry)
        {
            // Reading NativeObject forces the entry to bind. Any exception, of whatever kind, is
            // swallowed and reported as false, so the caller cannot tell a missing object from
            // another failure.
            bool exists = false;
            try
            {
                Object nativeObject = entry.NativeObject; //内部的な実体がない場合はExceptionが発生する
                exists = true;
            }
            catch
            {
            }
            return exists;
        }
        /// <summary>
        /// SetFromEntryメソッドであり、設定初期化用メソッドです。
        /// 初期化前は全て使用できません。作成した場合、原則すぐにセットメソッドを
        /// 一つ呼び出して初期化することで、使用が可能になります。必ずしも全ての
        /// メソッド、プロパティーが使用できません。初期化された
        /// プロパティのみが使用できます。
        /// </summary>
        public virtual void SetFromEntry(DirectoryEntry entry, NameHolder domain) {
            // As in SetFromSearch, the mode changes before validation. A rejected entry therefore
            // still leaves the object in Entry mode with its previous entry.
            source = AccountSource.Entry;
            if (entry == null) {
                throw new Exception("CaD_NTAccountProperty.SetNT; DirectoryEntryにNullが指定されました。");
            }
            // Checked before the entry is stored, so an entry that cannot bind never replaces
            // directoryEntry.
            if (!HasNativeObject(entry)) {
                throw new Exception("CaD_NTAccountProperty.SetNT; DirectoryEntryにオブジェクトがありません。");
            }
            // The record is not rebuilt here. In this mode Identity is composed from Domain and
            // AccountName instead of coming from the resolver.
            directoryEntry = entry;
            domainInfo = domain;
            groups = null;
            memberOf = null;
        }
        /// <summary>
        /// ログイン識別子を取得するプロパティーです。
        /// </summary>
        public AccountQuery Identity {
            get {
                AccountQuery identity;
                // Preset so the struct is fully assigned on every path. The default branch,
                // reachable only through an out-of-range cast value, returns an empty filter.
                identity.Filter = "";
                switch (source) {
                    case AccountSource.Unset:
                        identity = record.Identity;
                    break;
                    case AccountSource.Search:
                        identity = record.Identity;
                    break;
                    case AccountSource.Entry:
                        identity.Filter = Domain.Text + "\\" + AccountName.Value;
                    break;
                    case AccountSource.None:
                    throw new Exception("CaD_NTAccountProperty; データが設定されていないのに情報を取得しようとしました。");
                    default: 
                    break;
                }
                return identity;
            }
        }
        /// <summary>
        /// ログインNT用認証情報を取得するプロパティーです。
        /// </summary>
        public AccountInfo AccountName {
            get {
                AccountInfo account;
                // Preset so that an Entry object with no entry, or an unknown mode, returns an
                // empty value rather than failing.
                account.Value = "";
                switch (source) {
                    case AccountSource.Unset:
                        account = record.AccountName;
                    break;
                    case AccountSource.Search:
                        account = record.AccountName;
                    break;
                    case AccountSource.Entry:
                        if (directoryEntry != null) {
                            // The entry's Name is used exactly as the provider reports it, with no
                            // trimming or prefix removal.
                            account.Value = directoryEntry.Name;
                        }
                    break;
                    case AccountSource.None:
                    throw new Exception("CaD_NTAccountProperty; データが設定されていないのに情報を取得しようとしました。");
                    default: 
                    break;
                }
                return account;
            }
        }
        /// <summary>
        /// アカウントの氏名を取得するプロパティーです。
        /// </summary>
        public TitleHolder FullName {
            get {
                TitleHolder fullName;
                // There is no Unset branch, so an account set through SetRecord always yields an
                // empty title.
                fullName.Title = "";
                switch (source) {
                    case AccountSource.None:
                    throw new Exception("CaD_NTAccountProperty; データが設定されていないのに情報を取得しようとしました。");
                    case AccountSource.Search:
                        // Search mode reads the first value of the name attribute. Because of the
                        // as cast, a value that is not a string yields null rather than throwing.
                        if (searchResult == null || searchResult.Properties["name"].Count <= 0) {
                            break;
                        }
                        fullName.Title = searchResult.Properties["name"][0] as String;
                    break;
                    case AccountSource.Entry:
                        // Entry mode reads the FullName property. A missing or empty property
                        // keeps the empty title.
                        if (directoryEntry == null || directoryEntry.Properties["FullName"].Count <= 0) {
                            break;
                        }
                        fullName.Title = directoryEntry.Properties["FullName"].Value.ToString();
                    break;
                    default: 
                        break;
                    }
                return fullName;
            }
        }
        /// <summary>
        /// アカウントの説明を取得するプロパティーです。
        /// </summary>
        public NoteHolder Description {
            get {
                NoteHolder description;
                // As with FullName, Unset mode has no branch here and returns an empty note.
                description.Note = "";
                switch (source) {
                    case AccountSource.None:
                    throw new Exception("CaD_NTAccountProperty; データが設定されていないのに情報を取得しようとしました。");
                    case AccountSource.Search:
                        if (searchResult == null || searchResult.Properties["Description"].Count <= 0) {
                            break;
                        }
                        // The first Description value is used. A non-string value becomes null
                        // through the as cast.
                        description.Note = searchResult.Properties["Description"][0] as String;
                    break;
                    case AccountSource.Entry:
                        if (directoryEntry == null || directoryEntry.Properties["Description"].Count <= 0) {
                            break;
                        }
                        description.Note = directoryEntry.Properties["Description"].Value.ToString();
                    break;
                    default: 
                        break;
                    }
                return description;
            }
        }
        /// <summary>
        /// アカウントの種類を取得するプロパティーです。
        /// </summary>
        public string SchemaClass {
            get {
                // The text comes from a different place in each mode: the resolver's AccountType
                // enum name in Unset mode, the resolver's SchemaClassName in Search mode, and the
                // entry's own schema class in Entry mode. IsUser and IsGroup compare against this
                // text.
                String schemaClass = "";
                switch (source) {
                    case AccountSource.Unset:
                        schemaClass = record.AccountType.ToString();
                    break;
                    case AccountSource.Search:
                        if (searchResult != null) {
                            // searchResult is only checked for presence here; the value itself
                            // comes from the resolver that SetFromSearch built.
                            schemaClass = record.SchemaClassName;
                        }
                    break;
                    case AccountSource.Entry:
                        if (directoryEntry != null) {
                            schemaClass = directoryEntry.SchemaClassName;
                        }
                    break;
                    case AccountSource.None:
                    throw new Exception("CaD_NTAccountProperty; データが設定されていないのに情報を取得しようとしました。");
                    default: 
                    break;
                    }
                return schemaClass;
            }
        }
        /// <summary>
        /// 現在のアカウントがユーザーか否かを取得するプロパティーです。
        /// </summary>
        public bool IsUser {
            get {
                // Exact, case-sensitive comparison, so any other spelling or casing yields false.
                // Reading SchemaClass throws in None mode, so this does too.
                if (SchemaClass == "User") {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 現在のアカウントがグループか否かを取得するプロパティーです。
        /// </summary>
        public bool IsGroup {
            get {
                // Prefix test, so any class name beginning with Group counts. An empty
                // SchemaClass, as returned for an unknown mode, gives false.
                if (SchemaClass.StartsWith("Group")) {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// アカウント種別、IdTypeに、対応する色を取得する プロパティー。アカウントが未指定、または想定外の種別の場合は「空」を返却します。
        /// </summary>
        public Color DisplayColor {
            get {
                // Users are tested first. Both tests read SchemaClass, which throws when no setter
                // has run, so this property throws in that state rather than returning Empty.
                if (IsUser) {
                    return Color.SteelBlue;//ユーザーの色
                }
                if (IsGroup) {//グループの色
                    return Color.Aqua;
                }
                return Color.Empty; //その他の色
            }
        }
        /// <summary>
        /// アカウント種別、IdTypeに、対応する画像リストのインデックスを返却する プロパティー。アカウントが未指定、または想定外の種別の場合は「不明」の値を返却します。
        /// </summary>
        public int DisplayRank {
            get {
                // Returns 2 for a user, 1 for a group and 3 otherwise, and like DisplayColor it
                // throws before any setter has run.
                if (IsUser) {
                    return 2;
                }
                if (IsGroup) {
                    return 1;
                }
                return 3;
            }
        }
        /// <summary>
        /// NT(WindowsNT用認証方法)　で使用するドメイン情報を取得する プロパティーです。
        /// </summary>
        public NameHolder Domain {
            get {
                NameHolder domain;
                // Unset and Search modes take the domain from the resolver record. Entry mode
                // returns the value passed to SetFromEntry.
                domain.Text = "";
                switch (source) {
                    case AccountSource.Unset:
                        domain = record.Domain;
                    break;
                    case AccountSource.Search:
                        domain = record.Domain;
                    break;
                    case AccountSource.Entry:
                        domain = domainInfo;
                    break;
                    case AccountSource.None:
                    throw new Exception("CaD_NTAccountProperty; データが設定されていないのに情報を取得しようとしました。");
                    default: 
                    break;
                    }
                return domain;
            }
        }
        /// <summary>
        /// アカウントのセキュリティー識別子を 取得する プロパティーです。
        /// </summary>
        public System.Security.Principal.IdentityReference Sid {
            get {
                // Stays null when the chosen source has no SID attribute, so callers must check
                // for null.
                System.Security.Principal.IdentityReference sid = null; //取得項目
                switch (source) {
                    case AccountSource.Unset:
                        sid = record.GetSid();
                    break;
                    case AccountSource.None:
                    throw new Exception("CaD_NTAccountProperty; データが設定されていないのに情報を取得しようとしました。");
                    case AccountSource.Search:
                        if (searchResult != null && searchResult.Properties["objectsid"].Count > 0) {
                            // The first value is cast directly to a byte array, which assumes the
                            // directory returns the SID in binary form. NtAccountResolver then
                            // converts it for both the Search and Entry branches.
                            byte[] searchSid = (byte[])searchResult.Properties["objectsid"][0];
                            sid = NtAccountResolver.ToIdentityReference(searchSid);
                        }
                    break;
                    case AccountSource.Entry:
                        if (directoryEntry != null && directoryEntry.Properties["objectSid"].Count > 0) {
                            byte[] entrySid = (byte[])directoryEntry.Properties["objectSid"][0];
                            sid = NtAccountResolver.ToIdentityReference(entrySid);
                        }
                    break;
                    default: 
                    break;
                }
                return sid;
            }
        }
        /// <summary>
        /// グループメンバー名を取得するメソッドです。
        /// </summary>
        public ArrayList GetGroups() {
            // A filled cache is returned as the same ArrayList instance each time, so a caller
            // that changes the list also changes later results.
            if (groups != null) {
                return groups;
            }
            // Unset mode has no branch and returns null. A Search object without a result also
            // returns null, and because nothing is cached the next call tries again.
            switch (source) {
                case AccountSource.None:
                throw new Exception("CaD_NTAccountProperty; データが設定されていないのに情報を取得しようとしました。");
                case AccountSource.Search:
                    if (searchResult == null) {
                        break;
                    }
                    // Reads the member attribute values of the found object. No extra entry is
                    // added for this attribute.
                    groups = CollectProperty(domainInfo, "member", searchResult);
                break;
                case AccountSource.Entry:
                    if (directoryEntry == null) {
                        break;
                    }
                    // The computer key is the domain text given to SetFromEntry, so in Entry mode
                    // that value names the machine whose local groups are queried.
                    ComputerInfo computer;
                    computer.Key = domainInfo.Text;
                    // Looks up the members of the local group named by the current account name.
                    groups = ShareHelper.GetLocalGroupMembers(computer, AccountName);
                break;
                default: 
                break;
            }
            return groups;
        }
        /// <summary>
        /// アカウントが所属するグループ名を取得するメソッドです。
        /// </summary>
        public ArrayList GetMemberOf() {
            if (memberOf != null) {
                return memberOf;
            }
            switch (source) {
                case AccountSource.None:
                throw new Exception("CaD_NTAccountProperty; データが設定されていないのに情報を取得しようとしました。");
                case AccountSource.Search:
                    if (searchResult == null) {
                        break;
                    }
                    // For a user, CollectProperty adds the Everyone entry after the memberof
                    // values. The list is cached, so the extra entry appears once per setter call.
                    memberOf = CollectProperty(domainInfo, "memberof", searchResult);
                break;
                case AccountSource.Entry:
                    if (directoryEntry == null) {
                        break;
                    }
                    ComputerInfo computer;
                    computer.Key = domainInfo.Text;
                    // Looks up the local groups on the computer that contain the current account.
                    memberOf = ShareHelper.GetUserLocalGroups(computer, AccountName);
                break;
                default: 
                break;
            }
            return memberOf;
        }
        /// <summary>
        /// プロパティと、SearchResultから値を取得して、文字列のコレクション として返す。
        /// </summary>
        /// <param name="domain">ドメイン情報</param>
        /// <param name="propertyName">取得したいプロパティ member or memberof</param>
        /// <param name="result">memberプロパティなどを持つオブジェクト</param>
        /// <returns>取得したID情報</returns>
        private ArrayList CollectProperty(NameHolder domain, String propertyName, SearchResult result) {
            try{
                ArrayList values = new ArrayList();
                // Each value is cast to String, so a non-string value throws InvalidCastException,
                // which the catch rethrows. A missing attribute gives an empty list.
                if (result.Properties[propertyName].Count > 0) {
                    for (int index = 0; index < result.Properties[propertyName].Count; index++) {
                        String value = (String)result.Properties[propertyName][index] ;
                        values.Add(value);
                    }
                }

                // Example: a user whose memberof holds two DNs returns three strings, the two DNs
                // followed by the Everyone entry. A group returns only its two DNs. IsUser throws
                // in None mode, but the callers reach this only in Search mode.
                if (propertyName == "memberof" && IsUser) {
                    // 明示的に文字列として追加する S-1-1-0=Everyone が、 memberof の指定をして 検索をしても取得することができないため、
                    values.Add(GetEveryoneEntry());
                }
                return values;
            }
            catch(Exception ex) {
                // Whatever was raised is rethrown without logging or wrapping.
                throw ex;
            }

        }
        /// <summary>
        /// memberof と同じ形の Everyone (S-1-1-0) のエントリを取得する。
        /// AdSearcher.GetObjectName が CN の SID から名前を引く。
        /// </summary>
        private static string GetEveryoneEntry() {
            // The lazy build is unsynchronized. Concurrent first calls may each build the string,
            // and the last write is kept.
            if (cachedEveryone == null) {
                // The LDAP prefix is cut from the connection tag to leave the naming context. For
                // example, a tag made of the prefix followed by DC=example,DC=local yields
                // CN=S-1-1-0,CN=ForeignSecurityPrincipals,DC=example,DC=local. A tag shorter than
                // the prefix throws.
                cachedEveryone = "CN=S-1-1-0,CN=ForeignSecurityPrincipals," + AdSearcher.GetConnectionInfo().Tag.Substring(AdSearcher.LdapPrefix.Length);
            }
            return cachedEveryone;
        }
        /// <summary>
        /// ユーザー一覧のパスを取得する。
        /// </summary>
        private ArrayList LoadGroupPaths() {
            try {
                // The cache is static and unlocked, so it is shared by every instance, and
                // concurrent first calls may each run the search.
                if (groupPaths == null) { //CacheData
                    // The list is kept only once the search has filled it.
                    ArrayList paths = new ArrayList();
                    // The using block disposes the searcher even when the search throws.
                    using (AdSearcher searcher = new AdSearcher(AdSearcher.GetConnectionInfo())) {
                        searcher.SetUsersFilter();
                        SearchResultCollection results = null;
                        // A paged search returns every matching object rather than stopping at the
                        // server's single-page limit.
                        results = searcher.FindAllPaged();
                        if (results != null) {
                            foreach (SearchResult result in results) {
                                paths.Add(result.Path.Substring("LDAP://".Length));
                            }
                        }
                        results.Dispose();
                    }
                    // Assigned only after the loop completes, so a failed search leaves the cache
                    // null and the next call searches again.
                    groupPaths = paths;
                }
                return groupPaths;
            }
            catch (Exception ex) {
                throw ex;
            }
        }
        /// <summary>
        /// Static, so the list of paths is loaded at most once per process once a search has
        /// succeeded.
        /// </summary>
        private static ArrayList groupPaths = null;//LoadGroupPathsで使用
        /// <summary>
        /// 現在セットされているアカウントの情報を含んだLdapPathを取得する プロパティーです。
        /// </summary>
        public string AdsPath {
            get {
                // Unset mode has no branch and yields an empty path, as does a Search object
                // without a result.
                String path = "";
                switch (source) {
                    case AccountSource.None:
                    throw new Exception("CaD_NTAccountProperty; データが設定されていないのに情報を取得しようとしました。");
                    case AccountSource.Search:
                        if (searchResult == null) {
                            break;
                        }
                        path = searchResult.Path;
                    break;
                    case AccountSource.Entry:
                        path = directoryEntry.Path;
                    break;
                    default: 
                    break;
                    }
                return path;
            }
        }

        /// <summary>
        /// 設定元の種類
        /// </summary>
        public enum AccountSource {
            /// <summary>
            /// Unset, which is the zero default of the enum, is the state for accounts set through
            /// SetRecord. Fresh instances use None, which the getters reject.
            /// </summary>
            Unset = 0,
            Search = 1,
            Entry = 2,
            None = 3
        }
    }
    /// <summary>
    /// Memoizes account lookups per key for the life of the process. Entries are never removed or
    /// refreshed, so every caller asking for the same key receives the same DirectoryAccount
    /// instance.
    /// </summary>
    public class ConnectionCache : AccountResolver {
        /// <summary>
        /// キーに対応するアカウントを取得する(取得済みのものはキャッシュから返す)。
        /// </summary>
        /// <param name="key">検索キー</param>
        /// <returns></returns>
        public static DirectoryAccount GetAccountByKey(DistinguishedNameSource key)
        {
            // Monitor.Enter with Exit in finally behaves like a lock block. Creating the table
            // inside the lock guarantees a single table.
            Monitor.Enter(keyLock);
            try
            {
                DirectoryAccount account;
                if (keyCache == null)
                {
                    keyCache = new System.Collections.Hashtable();
                }
                // Keyed by key.Row. Hashtable accepts a null value, so a lookup that returned null
                // is cached, and later calls return that null without searching again.
                if (keyCache.ContainsKey(key.Row))
                {
                    account = (DirectoryAccount)keyCache[key.Row];
                }
                else
                {
                    // The resolver runs while the lock is held, so concurrent callers wait even
                    // when they ask for different keys.
                    DirectoryAccount found = AccountResolver.GetNTAccountPropertyByCN(AccountResolver.NameFormat.Default, key);
                    keyCache[key.Row] = found;
                    account = found;
                }
                return account;
            }
            finally
            {
                Monitor.Exit(keyLock);
            }

   
        }
        /// <summary>
        /// Created on first use and guarded by keyLock.
        /// </summary>
        private static System.Collections.Hashtable keyCache = null;
        /// <summary>
        /// Used only by GetAccountByKey, so the key cache and the path cache never block each
        /// other.
        /// </summary>
        private static Object keyLock = new Object();//スレッド同期化用

        public static DirectoryAccount GetAccountByPath(AccountQuery query, LookupOptions options)
        {
            Monitor.Enter(pathLock);
            try
            {
                DirectoryAccount account;
                if (pathCache == null)
                {
                    pathCache = new System.Collections.Hashtable();
                }
                // The two strings are joined with no separator. For example, a filter HOST\a with
                // body x gives the key HOST\ax, and the pairs (ab, c) and (a, bc) map to the same
                // key.
                String cacheKey = query.Filter + options.Body;
                if (pathCache.ContainsKey(cacheKey))
                {
                    account = (DirectoryAccount)pathCache[cacheKey];
                }
                else
                {
                    // As with the key cache, the lookup runs under the lock, and a null result is
                    // stored and reused.
                    DirectoryAccount found = AccountResolver.GetNTAccountPropertyByNTAccount(AccountResolver.NameFormat.Default, query, options);
                    pathCache[cacheKey] = found;
                    account = found;
                }
                return account;
            }
            finally
            {
                Monitor.Exit(pathLock);
            }
        }
        /// <summary>
        /// Created on first use, guarded by pathLock, and never cleared.
        /// </summary>
        private static System.Collections.Hashtable pathCache = null;
        private static Object pathLock = new Object();//スレッド同期化用

    }
    /// <summary>
    /// DataBase接続情報と環境設定の初期化を行います。
    /// </summary>
    public partial class ConnectionSetup {
        /// <summary>
        /// DataBase接続情報初期化
        /// </summary>
        public static bool InitConnectionInfos(System.Collections.Hashtable settings) {
            // The array has ConnectionSlots.ConnectionSlotCount entries, which is four. It is
            // created once and kept in settings, so later calls overwrite slots in place.
            if (settings["DBMacro_ConnectionInfos"] == null) {
                settings["DBMacro_ConnectionInfos"] = new ConnectionInfo[ConnectionSlots.ConnectionSlotCount];	//DataBase接続情報
            }
            ConnectionInfo[] infos = (ConnectionInfo[])settings["DBMacro_ConnectionInfos"];
            // The XML file is read again on each call, so the values below reflect the file as it
            // is now.
            RuntimeSettings.LoadSettings();
            String server = RuntimeSettings.GetDbServer();
            String database = RuntimeSettings.GetDbName();
            String user = RuntimeSettings.GetDbUser();
            String password = RuntimeSettings.GetDbPassword();
            int timeout = RuntimeSettings.GetConnectionTimeout();
            // The stored password is decrypted before use. A value that is not valid Base64 throws
            // FormatException here, before any slot is written.
            password = PasswordHasher.Decrypt(password);
            // Holds the real password. It is built once and stored in two fields of the slot.
            String connectionString = DbHelper.BuildConnectionString(server, database, user, password, timeout);
            infos[Convert.ToInt32(ConnectionSlot.SystemDb)] = new ConnectionInfo();
            infos[Convert.ToInt32(ConnectionSlot.SystemDb)].MaxPoolSize = RuntimeSettings.GetCommandTimeout();
            infos[Convert.ToInt32(ConnectionSlot.SystemDb)].ServerName = connectionString;
            // Built again with SessionKeys.MaskValue in place of the password, so this string
            // never contains the real one.
            infos[Convert.ToInt32(ConnectionSlot.SystemDb)].ConnectionString = DbHelper.BuildConnectionString(server, database, user, SessionKeys.MaskValue, timeout);
            infos[Convert.ToInt32(ConnectionSlot.SystemDb)].PasswordMask = connectionString;
            infos[Convert.ToInt32(ConnectionSlot.SystemDb)].TimeoutSeconds = RuntimeSettings.GetLogLevel();
            // Stored as server/database, for example SRV/SysDb.
            settings["EAPDB_System_DBNameForInfomation"] = server + "/" + database;
            return true;
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public static void LoadEnvironmentSettings(
                                                MacroCache macro,
                                                System.Collections.Hashtable settings, //あとでUpdateをさせたいから
                                                System.Collections.Hashtable session
                                                ) {
            // Requires InitConnectionInfos to have run first. The array is read from settings, and
            // the SystemDb slot that it fills is the one used for the query and the log entries
            // below.
            ConnectionInfo[] infos = (ConnectionInfo[])settings["DBMacro_ConnectionInfos"];
            // The session must contain the organization key; otherwise ToString throws
            // NullReferenceException.
            String organizationSeqNo = session[SessionKeys.OrganizationSeqNoKey].ToString();
            // The value is quote-doubled and then appended directly to the query text, so the text
            // must end where a literal belongs.
            String sql = SqlQueries.EnvironmentQuery + TextHelper.EscapeSql(organizationSeqNo);
            DataTable environment = macro.FetchTable(ConnectionSlot.SystemDb, sql, "DT_M_ENVIROMENT");
            // Exactly LevelCodes.One rows are required. Any other count is logged to the system
            // slot and thrown.
            if (environment.Rows.Count != LevelCodes.One) {
                String message = "Error; CaD_DBMacro_Sub ; M_Enviromentテーブルに該当がありません。" +
                                   ";  SQL=" + sql;
                macro.LogEvent(ConnectionSlot.SystemDb, LogKind.Error, LogCategory.DataNotFound, LogDetail.None, message, null);
                throw new Exception(message);
            }
            //ユーザーDB接続情報
            String userConnectionString = "";
            // All values come from row 0. The int.Parse calls throw FormatException for blank or
            // non-numeric columns, leaving the earlier slots already written.
            String userServer = environment.Rows[0]["EAPDB_User_DBServer"].ToString();
            String userDatabase = environment.Rows[0]["EAPDB_User_DBName"].ToString();
            String userName = environment.Rows[0]["EAPDB_User_DBUser"].ToString();
            String userPassword = PasswordHasher.Decrypt(environment.Rows[0]["EAPDB_User_DBPass"].ToString());
            int userConnectionTimeout = int.Parse(environment.Rows[0]["EAPDB_User_ConnectionTimeOut"].ToString());
            int userCommandTimeout = int.Parse(environment.Rows[0]["EAPDB_User_CommandTimeOut"].ToString());
            userConnectionString = DbHelper.BuildConnectionString(userServer, userDatabase, userName, userPassword, userConnectionTimeout);
            infos[Convert.ToInt32(ConnectionSlot.UserDb)] = new ConnectionInfo();
            infos[Convert.ToInt32(ConnectionSlot.UserDb)].MaxPoolSize = userCommandTimeout;//CommandTime
            infos[Convert.ToInt32(ConnectionSlot.UserDb)].ServerName = userConnectionString;
            infos[Convert.ToInt32(ConnectionSlot.UserDb)].ConnectionString = DbHelper.BuildConnectionString(userServer, userDatabase, userName, SessionKeys.MaskValue, userConnectionTimeout);
            infos[Convert.ToInt32(ConnectionSlot.UserDb)].PasswordMask = userConnectionString;
            infos[Convert.ToInt32(ConnectionSlot.UserDb)].TimeoutSeconds = int.Parse(environment.Rows[0]["LogKind_Level"].ToString());
            settings["EAPDB_User_DBNameForInfomation"] = userServer + "/" + userDatabase;
            // The key slot receives the same server and credentials as the user slot. It is a
            // separate slot so that NextSequenceNo can run its transaction on UserKeyDb.
            infos[Convert.ToInt32(ConnectionSlot.UserKeyDb)] = new ConnectionInfo();
            infos[Convert.ToInt32(ConnectionSlot.UserKeyDb)].MaxPoolSize = userCommandTimeout;//CommandTime
            infos[Convert.ToInt32(ConnectionSlot.UserKeyDb)].ServerName = userConnectionString;
            infos[Convert.ToInt32(ConnectionSlot.UserKeyDb)].ConnectionString = DbHelper.BuildConnectionString(userServer, userDatabase, userName, SessionKeys.MaskValue, userConnectionTimeout);
            infos[Convert.ToInt32(ConnectionSlot.UserKeyDb)].PasswordMask = userConnectionString;
            infos[Convert.ToInt32(ConnectionSlot.UserKeyDb)].TimeoutSeconds = int.Parse(environment.Rows[0]["LogKind_Level"].ToString());
            settings["EAPDB_User_Key_DBNameForInfomation"] = userServer + "/" + userDatabase;
            //アプリケーションDB接続情報
            String appServer = environment.Rows[0]["EAPDB_Cadree_DBServer"].ToString();
            String appDatabase = environment.Rows[0]["EAPDB_Cadree_DBName"].ToString();
            String appUser = environment.Rows[0]["EAPDB_Cadree_DBUser"].ToString();
            String appPassword = PasswordHasher.Decrypt(environment.Rows[0]["EAPDB_Cadree_DBPass"].ToString());
            int appConnectionTimeout = int.Parse(environment.Rows[0]["EAPDB_Cadree_ConnectionTimeOut"].ToString());
            int appCommandTimeout = int.Parse(environment.Rows[0]["EAPDB_Cadree_CommandTimeOut"].ToString());
            String appConnectionString = DbHelper.BuildConnectionString(appServer, appDatabase, appUser, appPassword, appConnectionTimeout);
            // The application slot is filled from its own set of environment columns.
            infos[Convert.ToInt32(ConnectionSlot.ApplicationDb)] = new ConnectionInfo();
            infos[Convert.ToInt32(ConnectionSlot.ApplicationDb)].MaxPoolSize = appCommandTimeout;//CommandTime
            infos[Convert.ToInt32(ConnectionSlot.ApplicationDb)].ServerName = appConnectionString;
            infos[Convert.ToInt32(ConnectionSlot.ApplicationDb)].ConnectionString = DbHelper.BuildConnectionString(appServer, appDatabase, appUser, SessionKeys.MaskValue, appConnectionTimeout);
            infos[Convert.ToInt32(ConnectionSlot.ApplicationDb)].TimeoutSeconds = int.Parse(environment.Rows[0]["LogKind_Level"].ToString());
            infos[Convert.ToInt32(ConnectionSlot.ApplicationDb)].PasswordMask = userConnectionString;//ログ用
            settings["EAPDB_Cadree_DBNameForInfomation"] = appServer + "/" + appDatabase;
            // Logged after all slots are set; InitializeLog writes through the system slot.
            InitializeLog(macro, appDatabase, RuntimeSettings.GetTemplateRoot());

            // The base directory is simply concatenated with no separator added. For example, base
            // D:\App\ plus Template\ gives D:\App\Template\. The image folders below are used
            // without the base.
            String baseDirectory = RuntimeSettings.GetBaseDirectory();
            //一括出力定義書テンプレート格納フォルダ
            settings["FilePath_Application_Template"] = baseDirectory + environment.Rows[0]["FilePath_Application_Template"].ToString();
            //組織全体トリガー定義書テンプレート格納フォルダ
            settings["FilePath_Application_Organization_Template"] = baseDirectory + environment.Rows[0]["FilePath_Application_Organization_Template"].ToString();
            //組織全体トリガー定義書テンポラリ格納フォルダ
            settings["FilePath_Application_Organization_Temporary"] = baseDirectory + environment.Rows[0]["FilePath_Application_Organization_Temporary"].ToString();
            settings["URLPath_Organization_Image"] = environment.Rows[0]["URLPath_Organization_Image"].ToString();
            settings["URLPath_Organization_Image_LogoFileName"] = settings["URLPath_Organization_Image"] + "/" + environment.Rows[0]["URLPath_Organization_Image_LogoFileName"].ToString();
            settings["FilePath_Organization_ImageData"] = environment.Rows[0]["FilePath_Organization_ImageData"].ToString();
            settings["FilePath_Organization_ImageData_Trush"] = environment.Rows[0]["FilePath_Organization_ImageData_Trush"].ToString();
            // The first missing folder logs and throws, so the settings written after these
            // checks, Title through the colours, stay unset.
            CheckDirectory(macro, settings["FilePath_Application_Template"].ToString());
            CheckDirectory(macro, settings["FilePath_Application_Organization_Template"].ToString());
            CheckDirectory(macro, settings["FilePath_Application_Organization_Temporary"].ToString());
            CheckDirectory(macro, settings["FilePath_Organization_ImageData"].ToString());
            CheckDirectory(macro, settings["FilePath_Organization_ImageData_Trush"].ToString());
            settings["Title"] = environment.Rows[0]["Title"].ToString();
            settings["Servicer_SEQNo"] = environment.Rows[0]["Servicer_SEQNo"].ToString();
            // Stored as int, while most other values stay strings, so readers must cast
            // accordingly.
            settings["SessionTimeOut"] = int.Parse(environment.Rows[0]["SessionTimeOut"].ToString());
            settings["LogKind_Level"] = int.Parse(environment.Rows[0]["LogKind_Level"].ToString());
            settings["IsUsingClipBoard"] = environment.Rows[0]["IsUsingClipBoard"].ToString();
            settings["ColorSEQNo"] = int.Parse(environment.Rows[0]["ColorSEQNo"].ToString());
            settings["LogInUser_HonorificTitle"] = environment.Rows[0]["LogInUser_HonorificTitle"].ToString();

            // ColorSEQNo has just been parsed as an int, so only a number is appended to this
            // query.
            String colorSql = SqlQueries.ColorQuery + settings["ColorSEQNo"].ToString();
            DataTable colors = macro.FetchTable(ConnectionSlot.SystemDb, colorSql, "DT_M_CLOLOR");
            //レコードが必ずしもあることを前提とする。
            if (colors.Rows.Count != LevelCodes.One) {
                String colorMessage = "Error; CaD_DBMacro_Sub ; M_Colorテーブルに該当がありません。" +
                                   ";  SQL=" + colorSql;
                macro.LogEvent(ConnectionSlot.SystemDb, LogKind.Error, LogCategory.DataNotFound, LogDetail.None, colorMessage, null);
                throw new Exception(colorMessage);
            }

            // The colour values are stored as the text from the table; nothing here parses them.
            settings["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_ForeColor"] = colors.Rows[0]["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_ForeColor"].ToString();
            settings["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_BackColor"] = colors.Rows[0]["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_BackColor"].ToString();
        }

        /// <summary>
        /// ログ初期化：接続文字列（パスワードは伏字）とアプリケーションDB名・テンプレートルートを記録します。
        /// </summary>
        private static void InitializeLog(MacroCache macro, String appDatabase, String templateRoot) {
            // Writes the connection strings of the system slot, followed by an informational entry
            // naming the application database and the template root.
            macro.LogConnectionStrings(ConnectionSlot.SystemDb);
            macro.LogEvent(ConnectionSlot.SystemDb, LogKind._102_Information1, LogCategory._2002_StartProcess, LogDetail.None,
                "ApplicationDB=" + appDatabase + "; TemplateRoot=" + templateRoot, null);
        }

        /// <summary>
        /// ディレクトリの存在有無をチェックするメソッドです。
        /// ディレクトリが存在しなかった場合は、Exceptionをthrowします。
        /// </summary>
        /// <param name="macro">ログ出力に使用するインスタンス</param>
        /// <param name="directory">対象となるディレクトリ名</param>
        private static void CheckDirectory(MacroCache macro, string directory) {
            // Directory.Exists returns false rather than throwing for null, empty, invalid or
            // inaccessible paths, so each of these also takes the error path.
            if (System.IO.Directory.Exists(directory)) {
                return; //存在が確認されたら、なにもしない。
            }
            //無いとき
            String message = "Error; CheckDirectory; Directoryが存在しません。M_Enviroment テーブルの設定を確認してください。 ;" +
                         "Directory=" + directory;

            macro.LogEvent(ConnectionSlot.SystemDb, LogKind.Error, LogCategory.DirectoryNotFound, LogDetail.None, message, null);
            throw new Exception(message);
        }
    }
}
namespace App.Data {
    /// <summary>
    /// ConnectionInfo構造体の配列個数を示します。
    /// </summary>
    public class ConnectionSlots {
        /// <summary>
        /// An instance holds no data; only the static count is used.
        /// </summary>
        public ConnectionSlots()  {
        }
        /// <summary>
        /// Each ConnectionSlot value converted to int indexes the connection array, so it must be
        /// below this count.
        /// </summary>
        public static readonly int ConnectionSlotCount = 4;
    }
}
namespace App.Data {
    /// <summary>
    /// 実行時の設定値を保持するクラス
    /// </summary>
    public class RuntimeSettings {
        /// <summary>
        /// getter
        /// </summary>
        public static string GetBaseDirectory() {
            // Null until LoadSettings runs.
            return baseDirectory;
        }	//アプリケーションの絶対パス

        /// <summary>
        /// 実行ファイルが置かれたディレクトリの絶対パス
        /// </summary>
        public static string GetExecutableDirectory()
        {
            // Computed once and then reused.
            if (executableDirectory == null)
            {
                // GetExecutingAssembly returns the assembly that contains this class. The module
                // name plus one separator is cut from the end of its location. Example:
                // C:\App\Lib.dll is 14 characters, Lib.dll plus a backslash is 8, leaving C:\App
                // with no trailing separator.
                System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                //EAPFrameWork.dll\\が除かれて、絶対パスになる
                int nameLength = entryAssembly.ManifestModule.Name.Length + "\\".Length;
                executableDirectory = entryAssembly.Location.Substring(0, (entryAssembly.Location.Length - nameLength));
            }
            return executableDirectory;
        }
        /// <summary>
        /// The fields below start null, false or -1 and keep those values until LoadSettings
        /// assigns them from the file.
        /// </summary>
        private static string baseDirectory = null;//アプリケーションの絶対パス
        private static string executableDirectory = null;//実行ファイルのディレクトリ

        public static string GetApplicationName() {
            return applicationName;
        }
        private static string applicationName = null;

        public static string GetLogDirectory() {
            return logDirectory;
        }
        private static string logDirectory = null;

        public static string GetTemplateRoot() { return templateRoot; }
        private static string templateRoot = null;

        public static string GetCultureName() {
            return cultureName;
        }
        private static string cultureName = null;

        public static string GetSystemVersion() { return systemVersion; }
        private static string systemVersion = null;

        public static string GetClientName() { return clientName; }
        private static string clientName = null;

        public static bool IsDebugMode() {
            return debugMode;
        }
        private static bool debugMode = false;

        public static bool IsTraceEnabled() {
            return traceEnabled;
        }
        private static bool traceEnabled = false;

        public static string GetLicenseKey() {
            return licenseKey;
        }
        private static string licenseKey = null;

        public static string GetServiceUrl() {
            return serviceUrl;
        }
        private static string serviceUrl = null;

        public static bool IsSecure() {
            return secure;
        }
        private static bool secure = false;

        public static bool IsSingleUser() {
            return singleUser;
        }
        private static bool singleUser = false;

        public static bool IsReadOnly() {
            return readOnly;
        }
        private static bool readOnly = false;

        public static string GetAuthMode() {
            return authMode;
        }
        private static string authMode = null;
        public static string GetLoginPath() {
            return loginPath;
        }
        private static string loginPath = null;
        public static string GetUserKey() { return userKey; }
        private static string userKey = null;
        public static string GetDbServer() {
            return dbServer;
        }
        private static string dbServer = null;
        public static string GetDbName() {
            return dbName;
        }
        private static string dbName = null;
        public static string GetDbUser() {
            return dbUser;
        }
        private static string dbUser = null;

        /// <summary>
        /// DB接続に使用するパスワードへの参照
        /// </summary>
        public static string GetDbPassword() {
            return dbPassword;
        }
        private static string dbPassword = null;

        public static int GetConnectionTimeout() {
            return connectionTimeout;
        }
        /// <summary>
        /// -1 until loaded.
        /// </summary>
        private static int connectionTimeout = -1;

        public static int GetCommandTimeout() {
            return commandTimeout;
        }
        private static int commandTimeout = -1;

        public static int GetLogLevel() {
            return logLevel;
        }
        private static int logLevel = -1;

        /// <summary>
        /// 実行ファイルと同じフォルダーの設定ファイル(PathConstants.SystemConfigFile)から設定値を読み込む
        /// </summary>
        internal static void LoadSettings() {
            // A fresh table on each call. Every static is reassigned, so a string key missing from
            // the file sets its field back to null, and Convert.ToBoolean turns a missing flag
            // into false.
            System.Collections.Hashtable values = new System.Collections.Hashtable();
            // The path is the assembly directory, a backslash and the system config file name. A
            // missing file is logged and thrown by the loader.
            XmlSettingsLoader.LoadXmlSettings(GetExecutableDirectory() + Separators.Backslash + PathConstants.SystemConfigFile, values);
            baseDirectory = (String)values["FilePath_Base"];
            logDirectory = (String)values["FilePath_Log"];
            templateRoot = (String)values["FilePath_Template"];
            dbServer = (String)values["EAPDB_System_DBServer"];
            dbName = (String)values["EAPDB_System_DBName"];
            dbUser = (String)values["EAPDB_System_DBUser"];
            dbPassword = (String)values["EAPDB_System_DBPass"];
            // int.Parse throws ArgumentNullException on a missing key and FormatException on
            // non-numeric text. The string fields assigned above keep their new values, and the
            // fields below keep their old ones.
            connectionTimeout = int.Parse((String)values["EAPDB_System_ConnectionTimeOut"]);
            commandTimeout = int.Parse((String)values["EAPDB_System_CommandTimeOut"]);
            logLevel = int.Parse((String)values["LogKind_Level"]);
            applicationName = (String)values["ApplicationName"];
            cultureName = (String)values["CultureName"];
            systemVersion = (String)values["SystemVersion"];
            clientName = (String)values["ClientName"];
            debugMode = Convert.ToBoolean(values["DebugMode"]);
            traceEnabled = Convert.ToBoolean(values["TraceEnabled"]);
            licenseKey = (String)values["LicenseKey"];
            serviceUrl = (String)values["ServiceUrl"];
            secure = Convert.ToBoolean(values["Secure"]);
            singleUser = Convert.ToBoolean(values["SingleUser"]);
            readOnly = Convert.ToBoolean(values["ReadOnly"]);
            authMode = (String)values["AuthMode"];
            loginPath = (String)values["LoginPath"];
            userKey = (String)values["UserKey"];
        }
    }
}
namespace App.Data {
    /// <summary>
    /// レジストリー読み込み共通部品です。
    /// </summary>
    public class RegistryHelper {
        /// <summary>
        /// レジストリー読み込み共通部品(HKEY_CLASSES_ROOT)です。
        /// </summary>
        public static string ReadClassesRootValue(String keyPath, String valueName) {
            // The key is opened read-only. A missing key gives null, and the next line throws
            // NullReferenceException. A missing value returns null. A non-string value such as a
            // DWORD makes the cast throw InvalidCastException.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyPath);
            Object value = key.GetValue(valueName);
            key.Close();
            return (String)value;
        }
        /// <summary>
        /// レジストリー読み込み共通部品(HKEY_CURRENT_USER)です。
        /// </summary>
        public static string ReadCurrentUserValue(String keyPath, String valueName) {
            // Behaves the same as the HKEY_CLASSES_ROOT reader, but under the current user hive.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyPath);
            Object value = key.GetValue(valueName);
            key.Close();
            return (String)value;
        }

        /// <summary>
        /// レジストリー読み込み共通部品(HKEY_LOCAL_MACHINE)です。
        /// </summary>
        public static string ReadLocalMachineValue(String keyPath, String valueName) {
            // Behaves the same under HKEY_LOCAL_MACHINE. Reading it may need access rights the
            // process lacks, in which case OpenSubKey throws.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath);
            Object value = key.GetValue(valueName);
            key.Close();
            return (String)value;
        }
        /// <summary>
        /// レジストリー読み込み共通部品(HKEY_USERS)です。
        /// </summary>
        public static string ReadUsersValue(String keyPath, String valueName) {
            // Behaves the same under HKEY_USERS, where keyPath must begin with a user SID subkey.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.Users.OpenSubKey(keyPath);
            Object value = key.GetValue(valueName);
            key.Close();
            return (String)value;
        }
        /// <summary>
        /// レジストリー読み込み共通部品(HKEY_CURRENT_CONFIG)です。
        /// </summary>
        public static string ReadCurrentConfigValue(String keyPath, String valueName) {
            // Behaves the same under HKEY_CURRENT_CONFIG.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentConfig.OpenSubKey(keyPath);
            Object value = key.GetValue(valueName);
            key.Close();
            return (String)value;
        }

        /// <summary>
        /// レジストリー書き込み共通部品(HKEY_CURRENT_CONFIG)です。
        /// </summary>
        public static void WriteCurrentConfigValue(String keyPath, String valueName, String value) {
            // CreateSubKey opens the key for writing, or creates it if absent. SetValue with a
            // string stores a string value, replacing any existing one.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentConfig.CreateSubKey(keyPath);
            key.SetValue(valueName, value);
            key.Close();
        }

    }
}
namespace App.Data {
    /// <summary>
    /// 位置を保持するクラスです。
    /// </summary>
    public class Position {
        /// <summary>
        /// Leaves Ordinal at its field initializer.
        /// </summary>
        public Position(){}
        /// <summary>
        /// 初期値（未設定）
        /// </summary>
        public int Ordinal = -1;
    }
}
namespace App.Data {
    /// <summary>
    /// 日付に関してドメイン的なデータ編集をする関数
    /// </summary>
    public class DateDefaults {
        /// <summary>
        /// ブランク、NULLを置き換える下限の日付。
        /// 1900/01/01
        /// </summary>
        private const string MinDate = "1900/01/01";
        
        /// <summary>
        /// ブランク、NULLを置き換える上限の日付。
        /// 2999/12/31
        /// </summary>
        private const string MaxDate = "2999/12/31";
        
        /// <summary>
        /// ブランク、NULLをデフォルトの値に置き換える処理
        /// </summary>
        public static string ResolveDateOrDefault(string date, DateBound bound)
        {
            // Only null or the empty string are replaced. Whitespace and any other text, even text
            // that is not a date, is returned unchanged.
            String result = "";
            if(date == null || date == ""){
                // Start gives the lower bound and End the upper bound. Any other cast value leaves
                // the result empty.
                switch(bound){
                    case DateBound.Start :
                        result = MinDate;//下限
                    break;
                    case DateBound.End :
                        result = MaxDate; //上限
                    break;
                }
            }else{
                result = date;	
            }
            return result;
        }
        
        //デフォルト値指定enum
        public enum DateBound{ Start, End}


    }
}
namespace App.Data {
    /// <summary>
    /// 文字列に関してドメイン的なデータ編集をする関数
    /// </summary>
    public class TextHelper	{ 
        /// <summary>
        /// 左から指定した文字数を切り取って返すメソッドです。
        /// </summary>
        public static string Left(string text, int length) {
            //左から指定した文字数を切り取る
            if(length <= text.Length) {
                // A length longer than the text returns the whole text. A negative length throws
                // ArgumentOutOfRangeException.
                return text.Substring(0, length);
            } else {
                return text;
            }
        }

        /// <summary>
        /// 左から指定した位置を切り取って返すメソッドです。
        /// </summary>
        public static string Mid(string text, int start) {
            //左から指定した位置以降を切り取る
            if(start <= text.Length) {
                // start is 1-based. For example, abcdef with start 3 gives cdef, and start 7 gives
                // an empty string. start 0 or below throws.
                return text.Substring(start-1);
            } else {
                return "";
            }
        }

        /// <summary>
        /// 左から指定した位置と文字数を切り取って返すメソッドです。
        /// </summary>
        public static string Mid(string text, int start, int length) {
            //左から指定した位置と文字数を切り取る
            if(start <= text.Length) {
                // Checks whether the requested range ends inside the text. For abcdef, start 3 and
                // length 2 give 3+2-1=4, which fits, so the result is cd. Start 5 with length 10
                // gives 14, which is past the end, so the rest of the text, ef, is returned.
                if((start + length - 1) <= text.Length)
                {
                    return text.Substring(start-1, length);
                }
                else
                {
                    return text.Substring(start-1);
                }
            } else {
                return "";
            }
        }
        
        /// <summary>
        /// 右から指定した文字数を切り取って返すメソッドです。
        /// </summary>
        public static string Right(string text, int length) {
            //右から指定した文字数を切り取る
            if(length <= text.Length) {
                // Takes the last length characters: abcdef with length 2 gives Substring(4), ef. A
                // longer length returns the whole text.
                return text.Substring(text.Length - length);
            } else {
                return text;
            }
        }	
        
        /// <summary>
        /// SQL文字列の'（シングルクォーテーション）を''（ダブルシングルクォーテーション）に置換する。
        /// </summary>
        public static string EscapeSql(string text) {
            if (text == null) {
                return null;
            }

            // Each single quote is doubled, so it's becomes it''s, suitable for a quoted SQL
            // literal. Null passes through as null.
            return text.Replace("'", "''");
        }
        
        
        /// <summary>
        /// ファイル名の拡張子の前に文字列を付けてくれる関数（ディレクトリ部分は除かれる）
        /// "C:/abc.xls" -> "abc_200505011111111.xls"
        /// </summary>
        public static string AppendBeforeExtension(string fileName, string suffix) {
            // Any directory part is dropped. For example, dir/report.xls with suffix _x gives
            // report_x.xls, and a name without an extension gets the suffix at its end.
            String result =	System.IO.Path.GetFileNameWithoutExtension(fileName) 
                                + suffix  
                                + System.IO.Path.GetExtension(fileName);
            return result ;
        }

    }
}
namespace App.Data {
    /// <summary>
    /// パスに関してドメイン的なデータ編集をする関数
    /// </summary>
    public class PathConstants {
        /// <summary>
        /// Root Drive
        /// </summary>
        public static readonly string RootPrefix = "C:/";

        /// <summary>
        /// Root Directory
        /// </summary>
        public static readonly string SystemFolder = "EAP_System/";

        /// <summary>
        /// Private Directory
        /// </summary>
        public static readonly string PrivateFolder = "Private/";

        /// <summary>
        /// Public Directory
        /// </summary>
        public static readonly string PublicFolder = "Public/";

        /// <summary>
        /// Enviroment Directory
        /// </summary>
        public static readonly string EnvironmentFolder = "Enviroment/";

        /// <summary>
        /// Log Directory
        /// </summary>
        public static readonly string LogFolder = "Log/";

        /// <summary>
        /// Ini File Name
        /// </summary>
        public static readonly string ProgramConfigFile = "EAP_Program_Ver0000100.xml";

        /// <summary>
        /// Cad System File Name
        /// </summary>
        public static readonly string SystemConfigFile = "EAP_System_Ver0000100.xml";
    }
}
namespace App.Data {
    /// <summary>
    ///  文字列暗号化（パスワードの暗号化
    /// </summary>
    public class KeyHolder {
        /// <summary>
        /// 文字列暗号化（パスワードの暗号化のキー
        /// </summary>
        public static readonly string EncryptionKey = "YOUR_ENCRYPTION_KEY";
    }

}
namespace App.Data {
    /// <summary>
    /// 暗号化されたパスワードの復号
    /// </summary>
    public class PasswordHasher {
        /// <summary>
        /// Base64(IV 16バイト + AES-CBC 暗号文)を復号する。鍵は KeyHolder.EncryptionKey(UTF-8) の SHA-256。
        /// </summary>
        public static string Decrypt(string encrypted) {
            // The input is Base64 of a 16-byte IV followed by the ciphertext. For example, 48
            // decoded bytes give a 16-byte IV and 32 bytes, or two blocks, of ciphertext. Fewer
            // than 16 bytes makes the copy throw. A wrong key or damaged data usually fails the
            // padding check with CryptographicException.
            byte[] data = Convert.FromBase64String(encrypted);
            using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create())
            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create()) {
                // The SHA-256 digest is 32 bytes, so the Aes instance runs with a 256-bit key in
                // its default CBC mode with PKCS7 padding.
                aes.Key = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(KeyHolder.EncryptionKey));
                byte[] iv = new byte[16];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor()) {
                    // Decrypts everything after the IV in one call, then decodes the plaintext as
                    // UTF-8.
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return System.Text.Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
namespace App.Data {
    /// <summary>
    /// ドメイン内で利用する文字の構築等を責務として公開するクラス
    /// </summary>
    public class Separators {
        /// <summary>
        ///  パス
        /// </summary>
        public const string DoubleBackslash = @"\\";


        /// <summary>
        ///  アスキー
        /// </summary>
        public const string Backslash = "\\";


        /// <summary>
        ///  アスキー
        /// </summary>
        public const char BackslashChar = '\\';


        /// <summary>
        /// IP識別子
        /// </summary>
        public const string Colon = ":";
    }
}
namespace App.Data {
    /// <summary>
    /// 各種経済的効果を計算するためのメソッド
    /// </summary>
    public class InterestCalculator {
        /// <summary>
        /// 年間の日数
        /// </summary>
        private const Double DaysPerYear = 365.0D;

        /// <summary>
        /// NPV経済効果計算を行う
        /// </summary>
        public static double PresentValue(double rate, double[] cashFlows, string[] dates) {
            // Each flow is discounted by (1+rate) raised to its day offset from dates[0] divided
            // by 365. For example, 110 at 365 days with rate 0.1 contributes 110/1.1, which is
            // 100. dates needs at least as many entries as cashFlows.
            double total = 0.0d;
            for (int index = IndexCodes.Index0; index < cashFlows.Length; index++) {
                double days = DaysBetween(dates[0], dates[index]);
                total = total + (cashFlows[index] / Math.Pow((1 + rate), (days / DaysPerYear)));
            }
            return total;
        }
        /// <summary>
        /// 計算用総日数計算
        /// </summary>
        private static double DaysBetween(string startDate, string endDate) {
            // Parsed with the current culture, so the accepted date formats depend on the machine.
            // Days truncates to whole days and is negative when the end date is earlier.
            DateTime start = Convert.ToDateTime(startDate);
            DateTime end = Convert.ToDateTime(endDate);
            TimeSpan span = end - start;
            return span.Days;
        }
    }
}
namespace App.Data {
    /// <summary>
    /// MacroCacheに依存した、Session系の初期化を担当しているクラス
    /// </summary>
    public class OrganizationContext : MacroCache {
        /// <summary>
        /// DBよりデータ取得
        /// </summary>
        protected void InitializeContext(Hashtable settings, System.Collections.Hashtable session,String first, 
            String second, String third, String fourth,	String fifth) {
            // The base initialization must run before LoadMacroTable, which works on the state
            // that Initialize set up.
            Initialize(settings, session, first, second, third, fourth, fifth);
            LoadMacroTable();
        }

        /// <summary>
        /// 一括出力定義書テンプレートパスを戻す
        /// </summary>
        public string GetTemplatePath() {
            // The key is written by LoadEnvironmentSettings. Before that runs, the lookup returns
            // null and ToString throws NullReferenceException.
            return connectionSettings["FilePath_Application_Template"].ToString();
        }

        /// <summary>
        /// 一時出力ベース論理パスを戻す
        /// </summary>
        public string GetTempFolder() {
            return connectionSettings["FilePath_Application_Organization_Temporary"].ToString();
        }

        /// <summary>
        /// 一時出力ファイル論理パスを戻す
        /// 引数filenameは、ローカルファイル名を指定する
        /// </summary>
        public string BuildTempFilePath(string fileName) {
            String tempPath;		//一時ファイル出力パス
            // For example, list.xls with the two setting values A and B becomes the temporary
            // folder, then /list_A_B_ followed by yyyyMMddHHmmss and .xls. The time has one-second
            // resolution, so two calls within the same second give the same path.
            tempPath = GetTempFolder() + 
                "/" 
                //日付で一時出力する
                + TextHelper.AppendBeforeExtension(fileName, 
                        "_" + settingValueOne + "_" + settingValueTwo + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            return tempPath;
        }

        /// <summary>
        /// 画像データの格納パスを戻す
        /// </summary>
        public string GetImageDataPath() {
            return connectionSettings["FilePath_Organization_ImageData"].ToString();
        }

        /// <summary>
        /// 削除した画像データの格納パスを戻す
        /// </summary>
        public string GetTrashPath() {
            return connectionSettings["FilePath_Organization_ImageData_Trush"].ToString();
        }
        /// <summary>
        /// 一意のSEQを採番する
        /// </summary>
        public int NextSequenceNo(string key) {
            try{
                // Runs on the UserKeyDb slot, which LoadEnvironmentSettings points at the same
                // database as UserDb.
                BeginTransaction(ConnectionSlot.UserKeyDb); //トランザクション開始
                int sequenceNo = 0;	//戻り
                int programCode = ProgramCodes.ProgramCode;	//M_SequenceNo
                //WHERE句文字列
                string[] whereValues = new string[1];
                whereValues[0] = key;
                // Loads the row for the key. If no row matches, Rows[0] below throws and the catch
                // rolls back.
                FetchTable(programCode, whereValues);
                // The unboxing cast requires the column to hold a 32-bit integer; any other type
                // throws InvalidCastException.
                sequenceNo = (int)(GetDataTable(programCode).Rows[0]["SequenceNo"]);
                // The number is returned before the increment. A stored 5 returns 5 and leaves 6
                // in the row for the next caller.
                GetDataTable(ProgramCodes.ProgramCode).Rows[0]["SequenceNo"] = sequenceNo +1;
                CountRows(ProgramCodes.ProgramCode);

                CommitTransaction(ConnectionSlot.UserKeyDb); //トランザクション終了
                return sequenceNo;	
            }catch(Exception ex){
                // Rolls back, then rethrows with the original stack trace.
                RollbackTransaction(ConnectionSlot.UserKeyDb);
                throw;
            }
        }
    }
}
namespace App.Data {
    /// <summary>
    /// XML設定ファイルのデータをHashtableに格納
    /// </summary>
    internal class XmlSettingsLoader {
        public static void LoadXmlSettings(string filePath, System.Collections.Hashtable settings) {
            // The failure is written through ErrorLogger before the throw, so it is recorded even
            // when the normal logging path is not running yet.
            if (!System.IO.File.Exists(filePath)) {
                String message = "XMLファイルが存在しません。; XMLFileFullPath=" + filePath;
                ErrorLogger.WriteLog(LogKind.Error, LogCategory.SettingsFileNotFound, LogDetail.None, null, null, null,
                    null, null, null, null, ConnectionSlot.None, message, null); //Loggingサービス開始される前に障害が発生するので、2重出力
                throw new Exception(message);
            }
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(filePath);
            // With no resolver, the reader does not fetch external DTDs or entities that the file
            // refers to.
            reader.XmlResolver = null;
            try {
                while (reader.Read()) {//xmlファイルを一行ずつ読み込む
                    while (reader.NodeType == System.Xml.XmlNodeType.Element) {
                        // Every element, however deeply nested, becomes one flat entry keyed by its
                        // local name, so prefixes are dropped and a repeated name keeps the last value
                        // read. ReadString returns only the text up to the element's first child
                        // markup, so a parent element usually stores an empty string.
                        // ReadString stops on a parent's first child, which the inner loop then reads;
                        // an empty element does not move the reader, so it ends the inner loop.
                        bool isEmpty = reader.IsEmptyElement;
                        settings[reader.LocalName] = reader.ReadString();//プロパティファイルの値
                        if (isEmpty) {
                            break;
                        }
                    }
                }
            }
            finally {
                // Closes the file even when reading throws.
                reader.Close();//リソースの開放
            }
        }
    }
}
namespace App.Data {
    /// <summary>
    /// ファイルに関してドメイン的なデータ編集をする関数
    /// </summary>
    public class FileHelper {
        /// <summary>
        /// 「File削除」Method
        /// </summary>
        public static void DeleteFileIfExists(string filePath)
        {
            // A path with no file makes the method do nothing. An invalid path throws here,
            // outside the try.
            System.IO.FileInfo file = new System.IO.FileInfo(filePath);
            try
            {
                if (file.Exists == true)
                {
                    // Setting Normal clears every attribute, not only the read-only flag, so that
                    // Delete does not fail on a read-only file.
                    if ((file.Attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                    { // 読み取り属性がセットされていた場合は解除する
                        file.Attributes = System.IO.FileAttributes.Normal;
                    }
                    file.Delete();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 「Fileコピー」Method
        /// </summary>
        public static void CopyFile(string sourcePath, string destinationPath)
        {
            try
            {
                // An existing destination is replaced. A missing source throws
                // FileNotFoundException.
                System.IO.File.Copy(sourcePath, destinationPath, true);		//trueだとファイルを上書きする
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 「Fileコピー」Method
        /// </summary>
        public static void CopyFile(string sourceDirectory, string sourceName, string destinationDirectory, string destinationName)
        {
            // Directory and name are concatenated with no separator, so each directory must end
            // with one, for example C:\in\ plus a.txt.
            CopyFile(sourceDirectory + sourceName, destinationDirectory + destinationName);
        }


        /// <summary>
        /// 「File移動」Method
        /// </summary>
        public static void MoveFile(string sourcePath, string destinationPath)
        {
            try
            {
                // Unlike the copy, Move throws IOException when the destination already exists.
                System.IO.File.Move(sourcePath, destinationPath);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 「File移動」Method
        /// </summary>
        public static void MoveFile(string sourceDirectory, string sourceName, string destinationDirectory, string destinationName)
        {
            MoveFile(sourceDirectory + sourceName, destinationDirectory + destinationName);
        }


        /// <summary>
        ///  現在のユーザーのアプリケーション設定ファイルのパスを取得
        /// </summary>
        public static string UserConfigPath {
            get {
                // Returns the path of the per-user local configuration file. The file need not
                // exist yet.
                System.Configuration.Configuration configuration = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);
                return configuration.FilePath;
            }
        }

        /// <summary>
        /// ディレクトリ名の末尾を整える。
        /// true のときは末尾に\が無ければ付与し、false のときは末尾が全角スペースなら"."を付与する。
        /// </summary>
        /// <param name="directory">ディレクトリ</param>
        /// <param name="appendBackslash">true のとき、\を付与する</param>
        public static string NormalizePath(String directory, bool appendBackslash) {
            // An empty directory string makes Substring(-1) throw. With appendBackslash true,
            // C:\dir becomes C:\dir\ and C:\dir\ is returned unchanged.
            if (appendBackslash) { //付与する
                if (directory.Substring(directory.Length - 1) != @"\") {
                    return directory + @"\";
                } else {
                    return directory;
                }
            } else {
                // The false branch tests for a trailing full-width space and appends a period
                // after it. Every other value is returned unchanged.
                if (directory.Substring(directory.Length - 1) == @"　") {
                    return directory + ".";
                } else {
                    return directory;
                }
            }
        }

    }
}
namespace App.Data {
    /// <summary>
    /// Has no members beyond a public parameterless constructor.
    /// </summary>
    public class ReservedHelper {
        public ReservedHelper(){}
    }
}
