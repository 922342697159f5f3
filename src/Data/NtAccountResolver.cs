/*
 * Turns one account text, or one directory search result, into a domain, an account name, a
 * LookupStatus, an AccountKind and, where known, a SID. Three constructors pass text to Resolve,
 * and the SearchResult constructor reads attributes directly. Resolve checks the cases in a fixed
 * order: empty, SID string, malformed, BUILTIN, well-known or NT AUTHORITY, bare name, name
 * qualified by a computer, and any other domain. The SID-to-name table is built once and shared by
 * all instances, and it is searched in both directions.
 */
using System;
using System.Collections;
using System.DirectoryServices;
using System.Security.Principal;

namespace App.Data
{
    /// <summary>
    /// 人が書くアカウント表記 (DOMAIN\name、名前のみ、SID 文字列 S-1-...、Everyone や
    /// BUILTIN\Administrators などの既知の名前) をドメインとアカウント名に分け、
    /// どこで調べるべきアカウントか (LookupStatus) を判定する。ディレクトリは呼ばない。
    /// </summary>
    public class NtAccountResolver
    {
        /// <summary>
        /// アカウントの種類。DirectoryAccount.IsUser は "User"、IsGroup は "Group" で始まる名前を見る。
        /// </summary>
        public enum AccountKind
        {
            /// <summary>
            /// Unknown remains only when a search result has neither groupType nor the user
            /// sAMAccountType. SchemaClassName returns these member names as text.
            /// </summary>
            Unknown = 0,
            User,
            Group,
            GroupWellKnown,
            GroupBuiltIn
        }

        private const string BuiltInDomain = "BUILTIN";
        private const string NtAuthorityDomain = "NT AUTHORITY";

        /// <summary>
        /// Stays null until the first GetWellKnownSids call. After that, every instance and every
        /// lookup uses the same table.
        /// </summary>
        private static Hashtable wellKnownSids = null;

        private NameHolder domain;
        private AccountInfo accountName;
        private LookupStatus status;
        private AccountKind accountType = AccountKind.Unknown;
        private IdentityReference sid = null;

        public NtAccountResolver(AccountQuery query)
        {
            // No computer name is passed, so only the name returned by AdSearcher.GetMachineInfo()
            // makes a qualified name local.
            this.Resolve(query.Filter, null);
        }

        /// <summary>
        /// options.Body はアカウントが属しうるコンピュータ名。そのコンピュータ名 (またはこの
        /// マシン名) で修飾された名前はローカル アカウントとして扱う。
        /// </summary>
        public NtAccountResolver(AccountQuery query, LookupOptions options)
        {
            this.Resolve(query.Filter, options.Body);
        }

        public NtAccountResolver(NameHolder domain, AccountInfo account)
        {
            // ドメインがなければ名前のみとして扱う
            this.Resolve(string.IsNullOrEmpty(domain.Text) ? account.Value : domain.Text + @"\" + account.Value, null);
        }

        /// <summary>
        /// ディレクトリの検索結果から。ドメインは結果のパスの最初の DC= の値。
        /// </summary>
        public NtAccountResolver(SearchResult result)
        {
            // Status is always AppUserID on this path. The name and domain stay empty when the
            // attributes or the separator are missing.
            this.status = LookupStatus.AppUserID;
            this.accountName.Value = "";
            this.domain.Text = "";

            if (result.Properties[AdSearcher.SamAccountNameAttribute].Count > 0)
            {
                this.accountName.Value = result.Properties[AdSearcher.SamAccountNameAttribute][0] as string;
            }

            int index = result.Path.IndexOf(AdSearcher.DcSeparator);
            if (index >= 0)
            {
                // Keeps only the text after the first DcSeparator, cut at the first character of
                // Separator.
                this.domain.Text = result.Path.Substring(index + AdSearcher.DcSeparator.Length).Split(AdSearcher.Separator.ToCharArray())[0];
            }

            // groupType はグループだけが持つ
            if (result.Properties[AdSearcher.GroupTypeAttribute].Count > 0)
            {
                // groupType wins. sAMAccountType is checked only when groupType is absent, and it
                // must equal UserAccountType.
                this.accountType = AccountKind.Group;
            }
            else if (result.Properties[AdSearcher.SamAccountTypeAttribute].Count > 0
                && (int)result.Properties[AdSearcher.SamAccountTypeAttribute][0] == AdSearcher.UserAccountType)
            {
                this.accountType = AccountKind.User;
            }

            if (result.Properties[AdSearcher.ObjectSidAttribute].Count > 0)
            {
                // objectSid arrives as a byte array and is read from offset 0.
                this.sid = ToIdentityReference((byte[])result.Properties[AdSearcher.ObjectSidAttribute][0]);
            }
        }

        /// <summary>
        /// Order matters: BUILTIN is tested before the well-known table, so BUILTIN\Administrators,
        /// which is also in the table, gets BuiltIn and not WellKnown.
        /// </summary>
        private void Resolve(string text, string computer)
        {
            this.domain.Text = "";
            this.accountName.Value = text;

            // Both null and "" give status Empty with an empty name and domain.
            if (string.IsNullOrEmpty(text))
            {
                this.accountName.Value = "";
                this.status = LookupStatus.Empty;
                return;
            }

            // SID 文字列: 既知の SID なら名前に置き換える
            if (text.StartsWith("S-1-"))
            {
                try
                {
                    // Malformed SID text makes SecurityIdentifier throw ArgumentException. The
                    // result is then Invalid, with sid null and the raw text kept as the name.
                    this.sid = new SecurityIdentifier(text);
                }
                catch (ArgumentException)
                {
                    this.status = LookupStatus.Invalid;
                    return;
                }

                // Looks up the normalized SID string, so the table key must match sid.Value
                // exactly.
                object name = GetWellKnownSids()[this.sid.Value];
                if (name == null)
                {
                    // 名前の分からない SID (削除されたアカウントなど)
                    this.accountName.Value = this.sid.Value;
                    // The SID is kept and the name is its canonical string. The domain stays
                    // empty.
                    this.status = LookupStatus.Unknown;
                    return;
                }
                // The mapped name continues through the name rules. For example, "S-1-5-32-544"
                // becomes "BUILTIN\Administrators", which ends as BuiltIn.
                text = name.ToString();
            }

            string[] parts = text.Split('\\');
            // More than one backslash, or an empty side, is Invalid. For example, "A\B\C", "\x"
            // and "x\" all fail, and the name keeps the full text.
            if (parts.Length > 2 || parts[0] == "" || parts[parts.Length - 1] == "")
            {
                this.status = LookupStatus.Invalid;
                return;
            }

            this.accountName.Value = parts[parts.Length - 1];
            if (parts.Length == 2)
            {
                this.domain.Text = parts[0];
            }

            // Matches the whole text against table names, ignoring case. "Everyone" matches alone
            // and "NT AUTHORITY\SYSTEM" matches with its domain, but "SYSTEM" alone does not.
            string wellKnownSid = FindWellKnownSid(text);
            if (wellKnownSid != null)
            {
                this.sid = new SecurityIdentifier(wellKnownSid);
            }

            if (string.Compare(this.domain.Text, BuiltInDomain, true) == 0)
            {
                this.status = LookupStatus.BuiltIn;
                this.accountType = AccountKind.GroupBuiltIn;
            }
            else if (wellKnownSid != null || string.Compare(this.domain.Text, NtAuthorityDomain, true) == 0)
            {
                // Any NT AUTHORITY name lands here even when it is not in the table; its sid then
                // stays null.
                this.status = LookupStatus.WellKnown;
                this.accountType = AccountKind.GroupWellKnown;
            }
            else if (parts.Length == 1)
            {
                // 名前のみ: 実行ユーザーのドメインのアカウント
                this.domain.Text = AdSearcher.GetDomainInfo().Code;
                this.status = LookupStatus.AppUserName;
                this.accountType = AccountKind.User;
            }
            else if (string.Compare(this.domain.Text, computer, true) == 0
                || string.Compare(this.domain.Text, AdSearcher.GetMachineInfo().Size, true) == 0)
            {
                // コンピュータのローカル アカウント (BUILTIN の名前ならローカル グループ)
                if (FindWellKnownSid(BuiltInDomain + @"\" + this.accountName.Value) != null)
                {
                    this.status = LookupStatus.LocalGroup;
                    this.accountType = AccountKind.Group;
                }
                else
                {
                    this.status = LookupStatus.LocalUser;
                    this.accountType = AccountKind.User;
                }
            }
            else
            {
                this.status = LookupStatus.AppUserID;
                // Any other DOMAIN\name is assumed to be a user, because no directory lookup is
                // made here to tell groups apart.
                this.accountType = AccountKind.User;
            }
        }

        public LookupStatus Status
        {
            get { return this.status; }
        }

        public NameHolder Domain
        {
            get { return this.domain; }
        }

        public AccountInfo AccountName
        {
            get { return this.accountName; }
        }

        /// <summary>
        /// DOMAIN\name (ドメインがなければ name のみ)
        /// </summary>
        public AccountQuery Identity
        {
            get
            {
                AccountQuery identity;
                // Rebuilt from the parts, so it can differ from the input. A bare name gains its
                // domain, and an unknown SID comes back as its SID string.
                identity.Filter = (this.domain.Text == "") ? this.accountName.Value : this.domain.Text + @"\" + this.accountName.Value;
                return identity;
            }
        }

        public AccountKind AccountType
        {
            get { return this.accountType; }
        }

        public string SchemaClassName
        {
            // For example, GroupBuiltIn returns "GroupBuiltIn" and Unknown returns "Unknown".
            get { return this.accountType.ToString(); }
        }

        /// <summary>
        /// 分かっている SID (SID 文字列、既知の名前、検索結果の objectsid)。なければ null。
        /// </summary>
        public IdentityReference GetSid()
        {
            // Returns null for Empty and Invalid input, for names not in the table, and for search
            // results without objectSid.
            return this.sid;
        }

        // byte[]をSecurity.Principal.IdentityReferenceにする
        public static IdentityReference ToIdentityReference(byte[] sid)
        {
            // Reads the binary SID form from offset 0; bytes that are not a valid SID make the
            // constructor throw.
            return new SecurityIdentifier(sid, 0);
        }

        private static string FindWellKnownSid(string name)
        {
            // Scans all 26 entries each call, ignoring case. The names are distinct, so the first
            // match is the only match.
            foreach (DictionaryEntry entry in GetWellKnownSids())
            {
                if (string.Compare((string)entry.Value, name, true) == 0)
                {
                    return (string)entry.Key;
                }
            }
            return null;
        }

        /// <summary>
        /// Windows の既知の SID と名前の表 (SID 文字列 → 名前)
        /// </summary>
        public static Hashtable GetWellKnownSids()
        {
            // The table is filled in a local first and published only when complete.
            if (wellKnownSids == null)
            {
                Hashtable sids = new Hashtable();
                sids["S-1-1-0"] = "Everyone";
                sids["S-1-2-0"] = "LOCAL";
                sids["S-1-3-0"] = "CREATOR OWNER";
                sids["S-1-3-1"] = "CREATOR GROUP";
                sids["S-1-5-1"] = @"NT AUTHORITY\DIALUP";
                sids["S-1-5-2"] = @"NT AUTHORITY\NETWORK";
                sids["S-1-5-3"] = @"NT AUTHORITY\BATCH";
                sids["S-1-5-4"] = @"NT AUTHORITY\INTERACTIVE";
                sids["S-1-5-6"] = @"NT AUTHORITY\SERVICE";
                sids["S-1-5-7"] = @"NT AUTHORITY\ANONYMOUS LOGON";
                sids["S-1-5-9"] = @"NT AUTHORITY\ENTERPRISE DOMAIN CONTROLLERS";
                sids["S-1-5-10"] = @"NT AUTHORITY\SELF";
                sids["S-1-5-11"] = @"NT AUTHORITY\Authenticated Users";
                sids["S-1-5-18"] = @"NT AUTHORITY\SYSTEM";
                sids["S-1-5-19"] = @"NT AUTHORITY\LOCAL SERVICE";
                sids["S-1-5-20"] = @"NT AUTHORITY\NETWORK SERVICE";
                sids["S-1-5-32-544"] = @"BUILTIN\Administrators";
                sids["S-1-5-32-545"] = @"BUILTIN\Users";
                sids["S-1-5-32-546"] = @"BUILTIN\Guests";
                sids["S-1-5-32-547"] = @"BUILTIN\Power Users";
                sids["S-1-5-32-548"] = @"BUILTIN\Account Operators";
                sids["S-1-5-32-549"] = @"BUILTIN\Server Operators";
                sids["S-1-5-32-550"] = @"BUILTIN\Print Operators";
                sids["S-1-5-32-551"] = @"BUILTIN\Backup Operators";
                sids["S-1-5-32-552"] = @"BUILTIN\Replicator";
                sids["S-1-5-32-555"] = @"BUILTIN\Remote Desktop Users";
                wellKnownSids = sids;
            }
            return wellKnownSids;
        }
    }
}
