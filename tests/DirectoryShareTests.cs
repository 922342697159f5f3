/*
 * Exercises the parts of account lookup, distinguished-name handling and share-path parsing that
 * answer without a directory server. Query and Options wrap a filter string and a body string into
 * the value types the resolver APIs take, and DirectoryStandInTests imports them statically. Each
 * account test checks the resolver's status first, then the account built from the same inputs.
 * The remaining tests call static helpers of AdSearcher and ShareHelper with literal inputs and
 * compare the results.
 */
using App.Data;
using Xunit;

namespace Tests
{
    // ディレクトリ検索と共有パスの、ディレクトリ サーバーなしで動く部分
    public class DirectoryShareTests
    {
        /// <summary>
        /// Builds the query by assigning Filter on an unassigned struct local; C# allows the local
        /// to be returned only once every field is definitely assigned.
        /// </summary>
        internal static AccountQuery Query(string filter)
        {
            AccountQuery query;
            query.Filter = filter;
            return query;
        }

        /// <summary>
        /// Follows the same pattern as Query; the rows pass either an empty Body or a computer
        /// name.
        /// </summary>
        internal static LookupOptions Options(string body)
        {
            LookupOptions options;
            options.Body = body;
            return options;
        }

        // 空・不正・既知・BUILTIN・名前の分からない SID は、ディレクトリを呼ばずに答える
        [Theory]
        [InlineData("", LookupStatus.Empty, "", false, false, null)]
        [InlineData(@"a\b\c", LookupStatus.Invalid, @"a\b\c", false, false, null)]
        [InlineData("S-1-x-0", LookupStatus.Invalid, "S-1-x-0", false, false, null)]
        [InlineData("Everyone", LookupStatus.WellKnown, "Everyone", false, true, "S-1-1-0")]
        [InlineData("S-1-5-18", LookupStatus.WellKnown, @"NT AUTHORITY\SYSTEM", false, true, "S-1-5-18")]
        [InlineData(@"builtin\Administrators", LookupStatus.BuiltIn, @"builtin\Administrators", false, true, "S-1-5-32-544")]
        [InlineData("S-1-5-21-1-2-3-1001", LookupStatus.Unknown, "S-1-5-21-1-2-3-1001", false, false, "S-1-5-21-1-2-3-1001")]
        public void ByNTAccount_AnswersWithoutDirectory(string filter, LookupStatus status, string identity, bool isUser, bool isGroup, string sid)
        {
            // Each row checks the status and then the account built from the same input. For
            // example, "S-1-x-0" is Invalid and keeps the text with no SID, while
            // "S-1-5-21-1-2-3-1001" is Unknown but still returns that SID.
            Assert.Equal(status, new NtAccountResolver(Query(filter), Options("")).Status);

            DirectoryAccount account = AccountResolver.GetNTAccountPropertyByNTAccount(AccountResolver.NameFormat.Default, Query(filter), Options(""));

            // Unset source marks an account built without reading any entry; local accounts
            // resolved through the directory report Entry instead.
            Assert.Equal(DirectoryAccount.AccountSource.Unset, account.GetSource());
            Assert.Equal(identity, account.Identity.Filter);
            Assert.Equal(isUser, account.IsUser);
            Assert.Equal(isGroup, account.IsGroup);
            // Sid is null for the empty and invalid rows, so the value is read only after a null
            // check.
            Assert.Equal(sid, account.Sid == null ? null : account.Sid.Value);
        }

        // ディレクトリで調べる名前: ドメイン付き・名前のみはドメインのアカウント、Body のコンピュータ名付きはローカル
        [Theory]
        [InlineData(@"CORP\taro", "", LookupStatus.AppUserID, "CORP", "taro")]
        [InlineData(@"SRV01\taro", "srv01", LookupStatus.LocalUser, "SRV01", "taro")]
        [InlineData(@"SRV01\Administrators", "SRV01", LookupStatus.LocalGroup, "SRV01", "Administrators")]
        public void Resolver_ChoosesWhereToLookUp(string filter, string body, LookupStatus status, string domain, string name)
        {
            // Body is compared with the computer part of the filter without regard to case:
            // "srv01" still makes SRV01\taro a LocalUser. With an empty Body, CORP\taro stays a
            // domain account (AppUserID).
            NtAccountResolver resolver = new NtAccountResolver(Query(filter), Options(body));

            Assert.Equal(status, resolver.Status);
            Assert.Equal(domain, resolver.Domain.Text);
            Assert.Equal(name, resolver.AccountName.Value);
            // A filter that already carries a domain or computer part is kept unchanged as the
            // identity.
            Assert.Equal(filter, resolver.Identity.Filter);
        }

        [Fact]
        public void Resolver_BareNameTakesUserDomain()
        {
            // A bare name is prefixed with the current domain's code, so the expected identity is
            // built from GetDomainInfo at run time rather than written as a literal.
            NtAccountResolver resolver = new NtAccountResolver(Query("taro"), Options(""));

            Assert.Equal(LookupStatus.AppUserName, resolver.Status);
            Assert.Equal(AdSearcher.GetDomainInfo().Code + @"\taro", resolver.Identity.Filter);
        }

        [Fact]
        public void ConnectionCache_SameKeySameAccount()
        {
            // The cache key covers both query and Body. Repeating both returns the same instance,
            // while changing only Body from "A" to "B" gives a different one.
            DirectoryAccount first = ConnectionCache.GetAccountByPath(Query("Everyone"), Options("A"));

            Assert.Same(first, ConnectionCache.GetAccountByPath(Query("Everyone"), Options("A")));
            Assert.NotSame(first, ConnectionCache.GetAccountByPath(Query("Everyone"), Options("B")));
        }

        // CN の SID は既知の名前に、それ以外の CN はそのまま
        [Theory]
        [InlineData("CN=S-1-1-0,CN=ForeignSecurityPrincipals,DC=corp,DC=local", "Everyone")]
        [InlineData("CN=S-1-5-21-9-9-9-500,CN=ForeignSecurityPrincipals,DC=corp", "S-1-5-21-9-9-9-500")]
        [InlineData("CN=Sales,OU=Groups,DC=corp", "Sales")]
        [InlineData("Sales", "Sales")]
        public void GetObjectName_NamesCn(string dn, string name)
        {
            DistinguishedNameSource source;
            source.Row = dn;

            // Only the first CN counts. A CN holding a known SID such as S-1-1-0 becomes its name,
            // an unknown domain SID stays as written, and text without CN= comes back unchanged.
            Assert.Equal(name, AdSearcher.GetObjectName(source).Column);
        }

        [Theory]
        [InlineData("CN=Sales,OU=Groups,OU=Tokyo,DC=corp,DC=local", new[] { "Sales", "Groups", "Tokyo" }, "/Tokyo/Groups")]
        [InlineData("CN=Sales", new[] { "Sales" }, "")]
        public void SplitAndConvertDistinguishedName(string dn, string[] parts, string path)
        {
            // Parts are the CN and OU values in order, with DC parts dropped. The path lists only
            // the OUs in reverse, each after a '/', so OU=Groups,OU=Tokyo gives /Tokyo/Groups and
            // a lone CN gives an empty path.
            Assert.Equal(parts, AdSearcher.SplitDistinguishedName(dn));
            Assert.Equal(path, AdSearcher.ConvertToPath(dn));
        }

        [Theory]
        [InlineData(805306368, 0, "User")]
        [InlineData(268435456, -2147483646, "Group (Global Security Group)")]
        [InlineData(536870912, -2147483643, "Alias (Domain Local BuiltIn Security Group)")]
        [InlineData(268435456, -2147483632, "Group (Other)")]
        [InlineData(12345, 0, "")]
        public void AccountTypeNames(int accountType, int groupType, string name)
        {
            // The name depends on both values: a matched group type adds its kind in parentheses,
            // an unmatched group type gives "Group (Other)", and an unmatched account type such as
            // 12345 gives an empty string.
            Assert.Equal(name, AdSearcher.GetFullAccountTypeName(accountType, groupType));
        }

        // UNC パス
        [Theory]
        [InlineData(@"\\srv\share\dir\", @"\\srv\share", @"\\srv\share\dir", "share")]
        [InlineData(@"\\srv\share", @"\\srv\share", @"\\srv\share", "share")]
        [InlineData(@"\\srv", @"\\srv", @"\\srv", @"\\srv")]
        public void ParseSharePath_Unc(string path, string root, string full, string share)
        {
            // RootPath stops at the share and FullPath drops a trailing backslash. With only a
            // server, the share name falls back to the whole \\srv path.
            ShareHelper.ParsedSharePath parsed = ShareHelper.ParseSharePath(path);

            Assert.Equal("srv", parsed.Host.Key);
            Assert.Equal(root, parsed.RootPath);
            Assert.Equal(full, parsed.FullPath);
            Assert.Equal(share, parsed.ShareName);
        }

        [Theory]
        [InlineData(@"\\srv\share\dir", "srv")]
        [InlineData(@"\\srv", "srv")]
        [InlineData(@"dir\file", "")]
        public void GetHostFromPath_Unc(string path, string host)
        {
            // A relative path has no UNC host, so the key is an empty string.
            Assert.Equal(host, ShareHelper.GetHostFromPath(path).Key);
        }

        [Theory]
        [InlineData(true, @"\\srv\share", true)]
        [InlineData(true, @"\\srv\share\dir", false)]
        [InlineData(false, @"\\srv\share", false)]
        public void IsShareRoot_Unc(bool check, string path, bool root)
        {
            // The first argument enables the check: when it is false the answer is false even for
            // a share root, and a path with a folder under the share is not a root.
            Assert.Equal(root, ShareHelper.IsShareRoot(check, path));
        }
    }
}
