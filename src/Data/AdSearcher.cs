/*
 * Wraps a DirectoryEntry and a DirectorySearcher for Active Directory queries. A constructor binds
 * the entry, a Set...Filter method writes the LDAP filter string, SetPropertiesToLoad narrows the
 * attributes, and FindFirst or FindAllPaged runs the search over that entry's subtree. Static
 * helpers turn samAccountType and groupType numbers into display names and split distinguished
 * names into display paths. Other static helpers cache, process-wide, the machine name, the user
 * domain, the LDAP path of the default naming context and WinNT root paths per computer, each
 * filled on first use. GetDefaultNamingContext and GetWinNtRoot log failures through ErrorLogger
 * and rethrow, while TryConnect turns any failure into false.
 */
using System;
using System.DirectoryServices;
using System.Net;
using System.Text;

namespace App.Data
{
    /// <summary>
    /// Each instance owns its Entry and Searcher and releases both in Dispose.
    /// </summary>
    public class AdSearcher : IDisposable
    {
        /// <summary>
        /// Entry is built before Searcher because the searcher is rooted at it, and Searcher must
        /// exist before ResetPropertiesToLoad touches its property list. A null Tag gives the
        /// default entry, a null account Value binds to Tag without explicit credentials, and
        /// otherwise Tag is bound with Value and password.
        /// </summary>
        private void Initialize(DirectoryContext context, int sizeLimit, AccountInfo account, string password)
        {
            // Kept here, not applied yet; FindAllPaged copies it onto Searcher.SizeLimit at each
            // call.
            this.sizeLimit = sizeLimit;

            if (context.Tag == null)
            {
                this.Entry = new DirectoryEntry();
            }
            else if (account.Value == null)
            {
                this.Entry = new DirectoryEntry(context.Tag);
            }
            else
            {
                this.Entry = new DirectoryEntry(context.Tag, account.Value, password);
            }

            this.Searcher = new DirectorySearcher(this.Entry);

            // Subtree scope searches the root entry and everything beneath it.
            this.Searcher.SearchScope = SearchScope.Subtree;

            // 非同期 (SizeLimitを調整するためのPartialResultを取得する)
            this.Searcher.Asynchronous = true;

            this.Searcher.CacheResults = true;

            this.ResetPropertiesToLoad();
        }

        /// <summary>
        /// Used by every constructor that takes no sizeLimit argument.
        /// </summary>
        private const int DefaultSizeLimit = 1000000; // デフォルトの検索上限件数

        /// <summary>
        /// FindAllPaged uses this value or the size limit, whichever is smaller.
        /// </summary>
        private const int DefaultPageSize = 1000; // デフォルトのPageSize

        public const string LdapPrefix = "LDAP://";                  // LDAP プレーフィックス
        public const string CnPrefix = "CN=";                      // オブジェクト属性 Common Name
        public const string OuPrefix = "OU=";                      // オブジェクト属性 Organization Unit
        public const string DcPrefix = "DC=";                      // オブジェクト属性 Domain Component
        public const string Separator = ",";                        // オブジェクト属性 区切り文字
        public const string DcSeparator = ",DC=";                 // オブジェクト属性 区切り文字

        public const string DomainUsersGroupName = "Domain Users";       // Well-known object称
        public const string UsersContainerName = "Users";      // AD_Users Container相対パス名

        public const string ObjectSidAttribute = "objectsid";
        public const string MemberAttribute = "member";
        public const string MemberOfAttribute = "memberof";               //		https://msdn.microsoft.com/ja-jp/library/ms675943(v=vs.85).aspx
        public const string UserAccountControlAttribute = "userAccountControl";     //		https://msdn.microsoft.com/ja-jp/library/ms680832(v=vs.85).aspx
        public const string SamAccountTypeAttribute = "samaccounttype";         //		https://msdn.microsoft.com/ja-jp/library/ms679637(v=vs.85).aspx
        public const string GroupTypeAttribute = "groupType";              //		https://msdn.microsoft.com/ja-jp/library/ms675935(v=vs.85).aspx

        public const string SamAccountNameAttribute = "samaccountname";
        public const string NameAttribute = "name";
        public const string DescriptionAttribute = "Description";
        public const string ObjectSidProperty = "objectSid";
        public const string DescriptionProperty = "Description";
        public const string FullNameAttribute = "FullName";

        /// <summary>
        /// Per-instance maximum result count for FindAllPaged, set once in Initialize.
        /// </summary>
        private int sizeLimit;
        protected DirectoryEntry Entry;
        protected DirectorySearcher Searcher;
        /// <summary>
        /// Static, so every instance shares it; GetMachineInfo fills it lazily.
        /// </summary>
        private static MachineInfo machineInfo;
        private static DomainInfo domainInfo;
        private static DirectoryContext connectionInfo;
        /// <summary>
        /// Maps a computer Key to its WinNT parent path; created on the first GetWinNtRoot call.
        /// </summary>
        private static System.Collections.Hashtable winNtRootCache = null;

        // ドメインユーザー (samaccounttype=0x30000000(=805306368)) 通常アカウント
        // コンピュータアカウント		(samaccounttype=0x30000001(=805306369)) サービスアカウント
        // ローカルグループ				(samaccounttype=0x20000000(=536870912)) エイリアスグループ
        // グローバルグループ			(samaccounttype=0x10000000(=268435456))
        // ユニバーサルグループ			(samaccounttype=0x10000000(=268435456)) (SCOPE_UNIVERSAL)

        public const int UserAccountType = 805306368;
        /// <summary>
        /// samAccountType values matched by GetAccountTypeName; UserAccountType is public because
        /// filters and callers compare against it.
        /// </summary>
        private const int AccountTypeDomain = 0;
        private const int AccountTypeGroup = 268435456;
        private const int AccountTypeNonSecurityGroup = 268435457;
        private const int AccountTypeAlias = 536870912;
        private const int AccountTypeNonSecurityAlias = 536870913;
        private const int AccountTypeMachine = 805306369;
        private const int AccountTypeTrust = 805306370;
        private const int AccountTypeAppBasicGroup = 1073741824;
        private const int AccountTypeAppQueryGroup = 1073741825;

        /// <summary>
        /// Single groupType bits; the values from BuiltinLocalSecurityGroup on combine them, e.g.
        /// 0x80000002 is security-enabled plus global.
        /// </summary>
        private const uint GroupTypeBuiltinLocal = 0x00000001;
        private const uint GroupTypeGlobal = 0x00000002;
        private const uint GroupTypeDomainLocal = 0x00000004;
        private const uint GroupTypeUniversal = 0x00000008;
        private const uint GroupTypeSecurityEnabled = 0x80000000;
        private const uint BuiltinLocalSecurityGroup = 0x80000005;
        private const uint DomainLocalDistributionGroup = 0x00000004;
        private const uint DomainLocalSecurityGroup = 0x80000004;
        private const uint GlobalDistributionGroup = 0x00000002;
        private const uint GlobalSecurityGroup = 0x80000002;
        private const uint UniversalDistributionGroup = 0x00000008;
        private const uint UniversalSecurityGroup = 0x80000008;

        /// <summary>
        /// Leaves Tag null, so Initialize binds the default DirectoryEntry with the default size
        /// limit.
        /// </summary>
        public AdSearcher()
        {
            AccountInfo account;
            account.Value = null;
            DirectoryContext context;
            context.Tag = null;
            this.Initialize(context, DefaultSizeLimit, account, null);
        }

        /// <summary>
        /// Binds to context.Tag without explicit credentials and caps paged searches at sizeLimit.
        /// </summary>
        public AdSearcher(DirectoryContext context, int sizeLimit)
        {
            AccountInfo account;
            account.Value = null;
            this.Initialize(context, sizeLimit, account, null);
        }

        public AdSearcher(DirectoryContext context)
        {
            AccountInfo account;
            account.Value = null;
            this.Initialize(context, DefaultSizeLimit, account, null);
        }

        /// <summary>
        /// The account is used only when context.Tag is set; with a null path the default entry
        /// ignores it.
        /// </summary>
        public AdSearcher(DirectoryContext context, int sizeLimit, AccountInfo account, string password)
        {
            this.Initialize(context, sizeLimit, account, password);
        }

        /// <summary>
        /// Same as the four-argument constructor with the default size limit.
        /// </summary>
        public AdSearcher(DirectoryContext context, AccountInfo account, string password)
        {
            this.Initialize(context, DefaultSizeLimit, account, password);
        }

        /// <summary>
        /// Disposes the searcher before the entry it was built on; the entry handed out by
        /// GetDirectoryEntry is disposed here too, so callers must not use it afterwards.
        /// </summary>
        public void Dispose()
        {
            this.Searcher.Dispose();
            this.Entry.Dispose();
        }

        /// <summary>
        /// A null array leaves the current list untouched; otherwise the list is replaced, not
        /// extended.
        /// </summary>
        public void SetPropertiesToLoad(string[] properties)
        {
            if (properties != null)
            {
                this.Searcher.PropertiesToLoad.Clear();
                foreach (string property in properties)
                {
                    this.Searcher.PropertiesToLoad.Add(property);
                }
            }
        }

        /// <summary>
        /// Leaves exactly one entry, an empty name, so the list is never empty, unlike
        /// ClearPropertiesToLoad, whose own comment says an empty list fetches every attribute.
        /// </summary>
        public void ResetPropertiesToLoad()
        {
            this.Searcher.PropertiesToLoad.Clear();

            this.Searcher.PropertiesToLoad.Add("");
        }

        public void ClearPropertiesToLoad()
        {
            // 全属性で取得する：冗長になるのでデバッグ用だけてどうぞ！
            this.Searcher.PropertiesToLoad.Clear();
        }

        /// <summary>
        /// Both limits stay at 1 after this call; FindAllPaged overwrites them, so the two methods
        /// can be used in either order on one instance.
        /// </summary>
        public SearchResult FindFirst()
        {
            this.Searcher.SizeLimit = 1;
            this.Searcher.PageSize = 1;

            return this.Searcher.FindOne();
        }

        /// <summary>
        /// Example: sizeLimit 1000000 gives PageSize 1000, and sizeLimit 200 gives PageSize 200.
        /// The filter and property list set earlier are used as they stand.
        /// </summary>
        public SearchResultCollection FindAllPaged()
        {
            this.Searcher.SizeLimit = this.sizeLimit;

            int pageSize = DefaultPageSize;
            if (pageSize > this.Searcher.SizeLimit)
            {
                pageSize = this.Searcher.SizeLimit;
            }

            this.Searcher.PageSize = pageSize;

            return this.Searcher.FindAll();
        }

        /// <summary>
        /// Returns the owned instance itself, which Dispose will release.
        /// </summary>
        public DirectoryEntry GetDirectoryEntry()
        {
            return this.Entry;
        }

        public string GetPath()
        {
            return this.Entry.Path;
        }

        public string GetPathWithoutPrefix()
        {
            // "LDAP://"をカット(既定のエントリーのようにパスが空ならそのまま)
            if (!this.Entry.Path.StartsWith(LdapPrefix))
            {
                return this.Entry.Path;
            }
            return this.Entry.Path.Substring(LdapPrefix.Length);
        }

        /// <summary>
        /// Example: 805306368 gives "User"; any value not listed gives an empty string.
        /// </summary>
        public static string GetAccountTypeName(int accountType)
        {
            switch (accountType)
            {
                case UserAccountType: return "User";
                case AccountTypeMachine: return "Machine Account";
                case AccountTypeTrust: return "Trust Account";
                case AccountTypeNonSecurityGroup: return "Non Security Group";
                case AccountTypeGroup: return "Group";
                case AccountTypeAlias: return "Alias";
                case AccountTypeNonSecurityAlias: return "Non Security Alias";
                case AccountTypeDomain: return "Domain";
                case AccountTypeAppBasicGroup: return "App Basic Group";
                case AccountTypeAppQueryGroup: return "App Query Group";
            }

            return "";
        }

        // https://msdn.microsoft.com/ja-jp/library/windows/desktop/aa772300(v=vs.85).aspx
        private static string GetGroupTypeName(int groupType)
        {
            // Casting to uint lets negative ints, whose sign bit is the security-enabled flag,
            // match the 0x8000... constants; e.g. -2147483646 becomes 0x80000002, "Global Security
            // Group".
            switch ((uint) groupType)
            {
                case DomainLocalDistributionGroup: return "Domain Local Distribution Group";
                case GlobalDistributionGroup: return "Global Distribution Group";
                case UniversalDistributionGroup: return "Universal Distribution Group";
                case DomainLocalSecurityGroup: return "Domain Local Security Group";
                // 0x80000005 combines the security-enabled, domain-local and builtin-local bits.
                case BuiltinLocalSecurityGroup: return ((GroupTypeBuiltinLocal == (GroupTypeBuiltinLocal & (uint) groupType)) ? "Domain Local BuiltIn" : "Domain Local") + " Security Group";
                case GlobalSecurityGroup: return "Global Security Group";
                case UniversalSecurityGroup: return "Universal Security Group";
            }

            // Any value not listed above, including zero, lands here.
            return "Other";
        }

        // samaccounttype (groupTypeを複合) /////////////////////////
        public static string GetFullAccountTypeName(int accountType, int groupType)
        {
            string name = GetAccountTypeName(accountType);

            if (0 != groupType)
            {
                name = name + " (" + GetGroupTypeName(groupType) + ")";
            }

            return name;
        }

        /// <summary>
        /// Appends one equality clause per flag, in the order group, alias, user, machine. Example:
        /// group and user give (|(samaccounttype=268435456)(samaccounttype=805306368)); a single
        /// flag yields its clause alone, and no flag throws.
        /// </summary>
        private string GetAccountTypeFilter(bool group, bool alias, bool user, bool machine)
        {
            int count = 0;
            string filter = "";

            if (group)
            {
                count++;
                filter = filter + "(" + SamAccountTypeAttribute + "=" + AccountTypeGroup.ToString() + ")";
            }

            if (alias)
            {
                count++;
                filter = filter + "(" + SamAccountTypeAttribute + "=" + AccountTypeAlias.ToString() + ")";
            }

            if (user)
            {
                count++;
                filter = filter + "(" + SamAccountTypeAttribute + "=" + UserAccountType.ToString() + ")";
            }

            if (machine)
            {
                count++;
                filter = filter + "(" + SamAccountTypeAttribute + "=" + AccountTypeMachine.ToString() + ")";
            }

            if (0 == count)
            {
                throw new Exception("Error; GetADCondition_Group_Alias_User_Machine; nCount=0");
            }

            // The (| ) wrapper is needed only for two or more clauses.
            if (1 != count)
            {
                filter = "(|" + filter + ")";
            }

            return filter;
        }

        /// <summary>
        /// Replaces the characters that carry meaning in an LDAP filter with backslash-hex escapes,
        /// so "a*b" becomes "a\2ab" and is matched literally; null passes through as null.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (value == null)
            {
                return null;
            }

            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(c); break;
                }
            }

            return escaped.ToString();
        }

        /// <summary>
        /// Matches organizational units, the Users and Computers containers, and any object whose
        /// cn is Builtin.
        /// </summary>
        public void SetOrganizationFilter()
        {
            this.Searcher.Filter = "(|" + "(ObjectCategory=organizationalUnit)" 
                + "(&" + "(ObjectCategory=Container)" + "(cn=Users))" 
                + "(&" + "(ObjectCategory=Container)" + "(cn=Computers))" 
                + "(cn=Builtin))";
        }

        /// <summary>
        /// Exact samAccountName match, limited to person user objects.
        /// </summary>
        public void SetUserFilter(AccountInfo account)
        {
            this.Searcher.Filter = "(" + "&(ObjectCategory=User)(ObjectClass=Person)"
                + "(samAccountName=" + EscapeFilterValue(account.Value) + ")" + ")";
        }

        /// <summary>
        /// All ordinary user accounts, selected by samAccountType rather than by name.
        /// </summary>
        public void SetUsersFilter()
        {
            this.Searcher.Filter = "(" + "&(ObjectCategory=User)(ObjectClass=Person)"
                + "(" + SamAccountTypeAttribute + "=" + UserAccountType.ToString() + ")" + ")";
        }

        /// <summary>
        /// Group, alias and user types are always included; machine accounts only when machine is
        /// true.
        /// </summary>
        public void SetSamAccountNameFilter(bool machine, AccountInfo account)
        {
            this.Searcher.Filter = "(" + "&" 
                + this.GetAccountTypeFilter(true, true, true, machine) 
                + "(samAccountName=" + EscapeFilterValue(account.Value) + ")" + ")";
        }
        
        /// <summary>
        /// A non-empty Value becomes a prefix search: the escaped text followed by an unescaped *,
        /// so "ab" matches names starting with ab while a * inside Value is matched literally. An
        /// empty Value drops the name clause. A null Value also takes the first branch, and
        /// concatenating null adds nothing, giving (samAccountName=*).
        /// </summary>
        public void SetAccountFilter(bool group, bool alias, bool user, bool machine, AccountInfo account)
        {
            if (account.Value != "")
            {
                this.Searcher.Filter = "(" + "&" + this.GetAccountTypeFilter(group, alias, user, machine) + "(samAccountName=" + EscapeFilterValue(account.Value) + "*" + ")" + ")";
            }
            else
            {
                this.Searcher.Filter = this.GetAccountTypeFilter(group, alias, user, machine);
            }
        }

        // Active Directoryグループ名をドメイングループ情報に分解する。
        public static string[] SplitDistinguishedName(string distinguishedName)
        {
            try
            {
                // "CN="は先頭になければならない。
                // また、ドメイン名は除去すること
                int index = distinguishedName.IndexOf(DcSeparator);
                // Example: "CN=Bob,OU=Sales,OU=Tokyo,DC=corp,DC=local" is cut at the first ",DC="
                // to "CN=Bob,OU=Sales,OU=Tokyo" and then split into Bob, Sales, Tokyo. A string
                // with no ",DC=" is split whole.
                if (index >= 0)
                {
                    distinguishedName = distinguishedName.Substring(0, index);
                }

                string[] parts = distinguishedName.Split(Separator.ToCharArray());
                for (int i = 0; i < parts.Length; i++)
                {
                    // CN属性? OU属性?
                    index = parts[i].IndexOf(CnPrefix);
                    // Each part keeps only the text after its first CN= or, failing that, OU=; a
                    // part with neither, such as a leading DC= component, is kept as is.
                    if (index >= 0)
                    {
                        // CN属性
                        parts[i] = parts[i].Substring(index + CnPrefix.Length);
                    }
                    else
                    {
                        // OU属性
                        index = parts[i].IndexOf(OuPrefix);
                        if (index >= 0)
                        {
                            parts[i] = parts[i].Substring(index + OuPrefix.Length);
                        }
                    }
                }
                return parts;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // Active Directoryグループ名をドメイングループ情報に分解する。(表示用)
        public static string ConvertToPath(string distinguishedName)
        {
            // Walks the parts from last to second, skipping index 0, the object's own name, so the
            // example above gives "/Tokyo/Sales"; a single-part name gives "".
            string[] parts = SplitDistinguishedName(distinguishedName);
            string path = "";
            for (int i = parts.Length - 1; i > 0; i--)
            {
                path = path + "/" + parts[i];
            }

            return path;
        }

        /// <summary>
        /// Stores Environment.MachineName in Size on the first call and returns the cached value
        /// afterwards; ErrorLogger.WriteErrorLog logs it in the IPAddress field.
        /// </summary>
        public static MachineInfo GetMachineInfo()
        {

            if (machineInfo.Size == null)
            {
                // サーバーの NetBios Machine名
                machineInfo.Size = Environment.MachineName;
            }

            return machineInfo;

        }

        /// <summary>
        /// Same lazy pattern, caching Environment.UserDomainName in Code.
        /// </summary>
        public static DomainInfo GetDomainInfo()
        {

            if (domainInfo.Code == null)
            {
                // 実行しているスレッドの場合
                // %USERDOMAIN% 環境変数の値を返します。
                // https://msdn.microsoft.com/ja-jp/library/d8ct8e97(v=vs.110).aspx
                domainInfo.Code = Environment.UserDomainName;
            }

            return domainInfo;
        }

        public static DirectoryContext GetConnectionInfo()
        {
            if (connectionInfo.Tag == null)
            {
                connectionInfo.Tag = LdapPrefix + GetDefaultNamingContext();
            }

            return connectionInfo;
        }

        /// <summary>
        /// Binds to RootDSE, which needs no base DN, and returns the first value of
        /// defaultNamingContext; a failure is logged and rethrown.
        /// </summary>
        private static string GetDefaultNamingContext()
        {
            try
            {
                string namingContext;
                using (DirectoryEntry rootDse = new DirectoryEntry(LdapPrefix + "RootDSE"))
                {
                    // defaultNamingContextを取得
                    namingContext = rootDse.Properties["defaultNamingContext"][0] as string;
                }

                return namingContext;
            }
            catch (Exception ex)
            {
                ErrorLogger.WriteErrorLog("", ex);
                throw ex;
            }
        }

        public static string GetWinNtRoot(ComputerInfo computer)
        {
            string rootPath;

            try
            {
                if (winNtRootCache == null)
                {
                    winNtRootCache = new System.Collections.Hashtable();
                }

                if (winNtRootCache.ContainsKey(computer.Key))
                {
                    rootPath = winNtRootCache[computer.Key].ToString();
                    return rootPath;
                }

                string parentPath = null;

                // NetBIOS名からIpアドレス情報取得(System.Net.Dns)
                IPAddress address = IPAddress.None;
                IPHostEntry hostEntry = Dns.GetHostEntry(computer.Key);

                // An empty address list is raised as an error and, through the catch below,
                // logged.
                if (0 == hostEntry.AddressList.Length)
                {
                    throw new Exception("GetWinNT_RootLOCAL; NetBios名からIPアドレス変換時に０個でした。; NetBios名=" + computer.Key);
                }

                // Only the first resolved address is tried.
                address = hostEntry.AddressList[0];

                using (DirectoryEntry computerEntry = new DirectoryEntry("WinNT://" + address.ToString() + ",Computer"))
                {
                    foreach (DirectoryEntry child in computerEntry.Children)
                    {
                        using (DirectoryEntry parent = child.Parent)
                        {
                            parentPath = parent.Path;
                        }

                        // Only the first child is needed for its parent path, so it is disposed
                        // and the loop is left at once.
                        child.Dispose();

                        // http://support.microsoft.com/kb/229120/
                        // HOWTO: Retrieve Trust Information with ADSI and LDAP
                        // 指定したNetBIOSのPRIMARYドメインオブジェクトパスを取得する

                        break;
                    }
                }

                // Reached when the computer entry has no children.
                if (parentPath == null)
                {
                    throw new Exception("Static_WinNTRootLOCALを作成できませせんでした。");
                }

                // Cached only on success, so a failed lookup is retried on the next call.
                winNtRootCache[computer.Key] = parentPath;
                rootPath = parentPath;
            }
            catch (Exception ex)
            {
                ErrorLogger.WriteErrorLog("", ex);
                throw ex;
            }

            return rootPath;
        }

        /// <summary>
        /// Binds with context.Tag, login.Count as the user name and password.Index as the password;
        /// reading NativeObject forces the bind, so any failure lands in the catch and the method
        /// returns false.
        /// </summary>
        public static bool TryConnect(DirectoryContext context, LoginInfo login, PasswordInfo password)
        {
            bool connected = false;

            try
            {
                using (DirectoryEntry entry = new DirectoryEntry(context.Tag, login.Count, password.Index)) // we may need credentials
                {
                    object nativeObject = entry.NativeObject;
                    connected = true;
                }
            }
            catch (Exception) // Invalid LDAP path
            {
            }

            return connected;
        }

        /// <summary>
        /// Takes the text between the first CN= and the next comma, e.g. "CN=Alice,OU=Sales" gives
        /// "Alice"; with no CN= or no later comma, the whole Row is kept.
        /// </summary>
        public static ObjectNameResult GetObjectName(DistinguishedNameSource source)
        {
            ObjectNameResult result;
            result.Column = "";

            int start = source.Row.IndexOf(CnPrefix);
            if (-1 == start)
            {
                result.Column = source.Row;
            }
            else
            {
                start = start + CnPrefix.Length;

                // Searching from start + 1 skips a comma directly after CN=.
                int end = source.Row.IndexOf(Separator, start + 1);
                if (-1 == end)
                {
                    result.Column = source.Row;
                }
                else
                {
                    result.Column = source.Row.Substring(start, end - start);
                }
            }

            // オブジェクトSidを指定"S-1-"
            if (result.Column.StartsWith("S-1-"))
            {
                // WindowsのWellKnownオブジェクト
                object sidName = NtAccountResolver.GetWellKnownSids()[result.Column];
                // A SID string found in the well-known table is replaced by the AccountName.Value
                // of an NtAccountResolver built with the table's value as its filter; a SID not in
                // the table is returned as is.
                if (sidName != null)
                {
                    AccountQuery query;
                    query.Filter = sidName.ToString();
                    NtAccountResolver resolver = new NtAccountResolver(query);
                    result.Column = resolver.AccountName.Value;
                }
            }

            return result;
        }
    }
}
