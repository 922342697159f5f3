/*
 * Runs account resolution, entry lookup, paged searches and password checks against a live
 * directory holding domain EXAMPLE and this computer's local accounts. Expectations are tied to
 * that directory's contents, such as the domain SID, the Sales Staff group and user tyamada. Every
 * domain call starts from the connection string returned by GetConnectionInfo. Inputs are built
 * with Query and Options from DirectoryShareTests.
 */
using System;
using System.Collections;
using System.DirectoryServices;
using App.Data;
using Xunit;
using static Tests.DirectoryShareTests;

namespace Tests
{
    // Directory lookups and search helpers against the Active Directory stand-in: stubs/ldap's
    // slapd (stubs/ldap/start.sh) behind stubs/System.DirectoryServices. Domain EXAMPLE
    // (DC=example,DC=local); this computer's local accounts under WinNT://WORKGROUP/<computer>.
    public class DirectoryStandInTests
    {
        /// <summary>
        /// Each domain account's SID is this prefix plus its relative identifier, e.g. -1104 for
        /// tyamada and -1106 for Sales Staff.
        /// </summary>
        private const string DomainSid = "S-1-5-21-1004336348-1177238915-682003330";
        /// <summary>
        /// This group appears in tyamada's memberships and is also read directly by CN below.
        /// </summary>
        private const string SalesStaff = "CN=Sales Staff,OU=Sales,DC=example,DC=local";

        /// <summary>
        /// Wraps a name, SID or path in the AccountInfo value that the helpers take.
        /// </summary>
        private static AccountInfo Account(string value)
        {
            AccountInfo account;
            account.Value = value;
            return account;
        }

        /// <summary>
        /// Reduces a DN to the name GetObjectName gives, so results can be compared by CN rather
        /// than by full path.
        /// </summary>
        private static string ObjectName(string path)
        {
            DistinguishedNameSource source;
            source.Row = path;
            return AdSearcher.GetObjectName(source).Column;
        }

        [Fact]
        public void GetConnectionInfo_NamesTheDomainOfTheRootDse()
        {
            Assert.Equal("LDAP://DC=example,DC=local", AdSearcher.GetConnectionInfo().Tag);
        }

        [Fact]
        public void FindOne_BySamAccountName_TypedAsWindows()
        {
            // The property list sets what is loaded, which lets the test check that objectsid
            // arrives as a byte array rather than a SID string.
            SearchResult result = ActiveDirectoryHelper.FindOne(AdSearcher.GetConnectionInfo(), ActiveDirectoryHelper.PropertiesToLoad.UserDefined,
                Account("tyamada"), new string[] { "samaccounttype", "objectsid" });

            Assert.Equal("LDAP://CN=Taro Yamada,OU=Sales,DC=example,DC=local", result.Path);
            Assert.Equal(AdSearcher.UserAccountType, result.Properties["samaccounttype"][0]);
            Assert.IsType<byte[]>(result.Properties["objectsid"][0]);
            // An account that is not found yields null rather than an exception, even with no
            // property list.
            Assert.Null(ActiveDirectoryHelper.FindOne(AdSearcher.GetConnectionInfo(), ActiveDirectoryHelper.PropertiesToLoad.NoProperties, Account("nobody"), null));
        }

        // ドメインのユーザー: DOMAIN\name (AppUserID) と名前のみ (AppUserName)
        [Theory]
        [InlineData(@"EXAMPLE\tyamada")]
        [InlineData("tyamada")]
        public void ByNTAccount_DomainUser(string name)
        {
            // The qualified name and the bare name resolve to the same account, and in both cases
            // the identity comes back with the domain in lower case.
            DirectoryAccount account = AccountResolver.GetNTAccountPropertyByNTAccount(AccountResolver.NameFormat.Full, Query(name), Options(""));

            Assert.Equal(@"example\tyamada", account.Identity.Filter);
            Assert.Equal("Taro Yamada", account.FullName.Title);
            Assert.Equal("Sales manager", account.Description.Note);
            Assert.Equal(DomainSid + "-1104", account.Sid.Value);
            Assert.True(account.IsUser);
            Assert.False(account.IsGroup);
            // A user's memberof list gets Everyone appended as a ForeignSecurityPrincipals DN
            // after its real groups, and GetObjectName maps that entry back to Everyone.
            Assert.Equal(new ArrayList { SalesStaff, "CN=S-1-1-0,CN=ForeignSecurityPrincipals,DC=example,DC=local" }, account.GetMemberOf());
            Assert.Equal("Everyone", ObjectName((string)account.GetMemberOf()[1]));
        }

        [Fact]
        public void ByNTAccount_UnknownDomainUser_IsNull()
        {
            // A qualified name the directory does not hold gives null, not an account with Unset
            // source.
            Assert.Null(AccountResolver.GetNTAccountPropertyByNTAccount(AccountResolver.NameFormat.Default, Query(@"EXAMPLE\nobody"), Options("")));
        }

        // このコンピュータのローカル アカウント (WinNT): ユーザー (LocalUser) と BUILTIN のグループ (LocalGroup)
        [Theory]
        [InlineData("operator", true, "Night Operator", "Runs the nightly jobs", "S-1-5-21-2000000001-2000000002-2000000003-1001")]
        [InlineData("Administrators", false, "", "Administrators have complete and unrestricted access to the computer/domain", "S-1-5-32-544")]
        public void ByNTAccount_LocalAccount(string name, bool isUser, string fullName, string description, string sid)
        {
            // The name is treated as local only when its computer part matches Body, so both are
            // taken from the machine name.
            string identity = Environment.MachineName + @"\" + name;
            DirectoryAccount account = AccountResolver.GetNTAccountPropertyByNTAccount(AccountResolver.NameFormat.Default, Query(identity), Options(Environment.MachineName));

            // Entry source shows the values were read from the local account's entry. The group
            // row has no full name, so it is expected empty.
            Assert.Equal(DirectoryAccount.AccountSource.Entry, account.GetSource());
            Assert.Equal(identity, account.Identity.Filter);
            Assert.Equal(isUser, account.IsUser);
            Assert.Equal(!isUser, account.IsGroup);
            Assert.Equal(fullName, account.FullName.Title);
            Assert.Equal(description, account.Description.Note);
            Assert.Equal(sid, account.Sid.Value);
        }

        // WinNT の子を名前で・SID で (S-1-5-21- の名前も SID で)・パスで直接
        [Theory]
        [InlineData(ActiveDirectoryHelper.LookupKind.ByName, "OPERATOR")]
        [InlineData(ActiveDirectoryHelper.LookupKind.ByName, "S-1-5-21-2000000001-2000000002-2000000003-1001")]
        [InlineData(ActiveDirectoryHelper.LookupKind.Direct, "operator")]
        public void GetDirectoryEntry_FindsLocalAccount(ActiveDirectoryHelper.LookupKind kind, string value)
        {
            ComputerInfo computer;
            computer.Key = Environment.MachineName;

            // All three rows reach the same child: ByName ignores case, ByName given a S-1-5-21-
            // value matches by SID, and Direct binds the path built from the name.
            using (DirectoryEntry entry = ActiveDirectoryHelper.GetDirectoryEntry(kind, computer, Account(value)))
            {
                // The path carries the stored name, operator, even when the lookup used OPERATOR
                // or the SID.
                Assert.Equal("WinNT://WORKGROUP/" + Environment.MachineName + "/operator", entry.Path);
                Assert.Equal("User", entry.SchemaClassName);
            }
        }

        [Fact]
        public void ByCN_Group_MembersAndMemberOf()
        {
            DistinguishedNameSource source;
            source.Row = SalesStaff;
            DirectoryAccount account = AccountResolver.GetNTAccountPropertyByCN(AccountResolver.NameFormat.Full, source);

            Assert.True(account.IsGroup);
            Assert.Equal(DomainSid + "-1106", account.Sid.Value);
            // GetGroups lists the group's members and GetMemberOf the groups it belongs to;
            // ArrayList equality also checks their order.
            Assert.Equal(new ArrayList { "CN=Taro Yamada,OU=Sales,DC=example,DC=local", "CN=Hanako Suzuki,CN=Users,DC=example,DC=local" }, account.GetGroups());
            // グループの memberof に Everyone は付かない
            Assert.Equal(new ArrayList { "CN=Share Users,CN=Users,DC=example,DC=local" }, account.GetMemberOf());

            // 検索できない CN は空のアカウントではなく null
            source.Row = "CN=Nobody,DC=example,DC=local";
            Assert.Null(AccountResolver.GetNTAccountPropertyByCN(AccountResolver.NameFormat.Default, source));
        }

        // FindAllPaged: 件数の上限と、ユーザーのフィルター
        [Theory]
        [InlineData(1000000, new[] { "Administrator", "Hanako Suzuki", "Taro Yamada" })]
        [InlineData(2, new[] { "Administrator", "Hanako Suzuki" })]
        public void FindAllPaged_Users(int sizeLimit, string[] names)
        {
            // The size limit caps how many results FindAllPaged returns. 1000000 lets all three
            // users through, while 2 expects only Administrator and Hanako Suzuki.
            using (AdSearcher searcher = new AdSearcher(AdSearcher.GetConnectionInfo(), sizeLimit))
            {
                searcher.SetUsersFilter();
                Assert.Equal(names, Names(searcher.FindAllPaged()));
            }
        }

        // 名前なしは種類だけ、名前ありは前方一致 (グループとエイリアス)
        [Theory]
        [InlineData("", false, new[] { "Domain Admins", "Domain Users", "Sales Staff" })]
        [InlineData("S", true, new[] { "Sales Staff", "Share Users" })]
        public void FindAllPaged_AccountFilter(string name, bool alias, string[] names)
        {
            // Built without a size limit, unlike the searcher in the test above.
            using (AdSearcher searcher = new AdSearcher(AdSearcher.GetConnectionInfo()))
            {
                // An empty name returns groups by kind alone. Share Users appears only in the row
                // with the alias flag set, so it is matched as an alias and not by the group flag
                // alone.
                searcher.SetAccountFilter(true, alias, false, false, Account(name));
                Assert.Equal(names, Names(searcher.FindAllPaged()));
            }
        }

        /// <summary>
        /// Sorting makes the check independent of the order results arrive in; each path is reduced
        /// to its CN first.
        /// </summary>
        private static string[] Names(SearchResultCollection results)
        {
            ArrayList names = new ArrayList();
            foreach (SearchResult result in results)
            {
                names.Add(ObjectName(result.Path));
            }
            names.Sort();
            return (string[])names.ToArray(typeof(string));
        }

        [Theory]
        [InlineData("Passw0rd!", true)]
        [InlineData("wrong", false)]
        public void TryConnect_ChecksThePassword(string password, bool connected)
        {
            // The account name goes in the Count field and the password in Index. A wrong password
            // makes TryConnect return false rather than throw.
            LoginInfo login;
            login.Count = @"EXAMPLE\tyamada";
            PasswordInfo secret;
            secret.Index = password;

            Assert.Equal(connected, AdSearcher.TryConnect(AdSearcher.GetConnectionInfo(), login, secret));
        }
    }
}
