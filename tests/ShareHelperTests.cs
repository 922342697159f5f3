/*
 * Checks ShareHelper's server, join, share and local group queries for this host and for a host
 * that gets no answer. Group expectations are read at run time from /etc/passwd and /etc/group, so
 * they follow the machine running the tests. Share permissions are compared as SIDs built from
 * Unix ids, using prefix S-1-22-1- for users and S-1-22-2- for groups.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using App.Data;
using Xunit;

namespace App.Data.Tests
{
	/// <summary>
	/// ShareHelper のネットワーク呼び出し。mono では netapi32 / mpr の代わりに
	/// stubs/netapi の libnetapi.so が、出力フォルダの smb.conf (stubs/netapi/smb.conf) から答える。
	/// </summary>
	public class ShareHelperTests
	{
		/// <summary>
		/// Host is this computer; Other is a name that gets no answer.
		/// </summary>
		private static readonly ComputerInfo Host = new ComputerInfo { Key = Environment.MachineName };

		private static readonly ComputerInfo Other = new ComputerInfo { Key = "otherhost" };

		// /etc/passwd, /etc/group の 1 行 (name:x:id:...)
		private static string[][] Lines(string file)
		{
			// Lines without a colon are skipped. Fields are: the name at 0, the numeric id at 2,
			// and for groups the comma-separated member list at 3.
			return File.ReadAllLines(file).Where(l => l.Contains(":")).Select(l => l.Split(':')).ToArray();
		}

		private static string PrimaryGroupOf(string user)
		{
			// Field 3 of a passwd line is the primary group id, matched to the group line with
			// that id; First throws if either line is missing.
			string gid = Lines("/etc/passwd").First(p => p[0] == user)[3];
			return Lines("/etc/group").First(g => g[2] == gid)[0];
		}

		private static string UnixSid(string file, string name)
		{
			// For example, a user with uid 0 becomes S-1-22-1-0 and a group with gid 100 becomes
			// S-1-22-2-100.
			return (file == "/etc/passwd" ? "S-1-22-1-" : "S-1-22-2-") + Lines(file).First(l => l[0] == name)[2];
		}

		[Fact]
		public void ServerInfoOfThisHost()
		{
			ShareHelper.ServerInfo101 info = ShareHelper.GetServerInfo(Host);

			// The server name is compared without regard to case.
			Assert.Equal(Environment.MachineName, info.ServerName, true);
			Assert.Equal(500, info.PlatformId);
			Assert.Equal("SecureArchiver file server", info.Comment);
			Assert.True(((ShareHelper.ServerTypeFlags)info.ServerType).HasFlag(ShareHelper.ServerTypeFlags.Workstation));
			Assert.True(ShareHelper.IsServer(Host));
			Assert.False(ShareHelper.IsDomainController(Host));
		}

		[Fact]
		public void JoinInformationIsTheConfiguredWorkgroup()
		{
			ShareHelper.JoinInformation join = ShareHelper.GetJoinInformation(Environment.MachineName);

			Assert.Equal(ShareHelper.JoinStatus.Workgroup, join.JoinStatus);
			Assert.Equal("WORKGROUP", join.DomainName);
			Assert.False(ShareHelper.IsDomainJoined);
			// ドメイン コントローラではないので、ホスト名のまま
			Assert.Equal(Environment.MachineName, ShareHelper.ResolveDomainName(Host).Name);
		}

		[Fact]
		public void AnotherHostIsNotAnswered()
		{
			Assert.False(ShareHelper.IsServer(Other));

			// An unanswered host yields one entry that carries the error in its name, not an empty
			// array or an exception.
			ShareHelper.ShareInfo1[] shares = ShareHelper.EnumerateShares(Other);

			Assert.Equal("ERROR=53", shares.Single().NetName);
			Assert.Equal(10u, shares.Single().ShareType);
		}

		[Fact]
		public void GroupMembersAndUserGroupsFromEtcGroup()
		{
			// 明示的なメンバーを持つグループ (group:x:gid:user,...)
			string[] line = Lines("/etc/group").First(g => g[3] != "" && Lines("/etc/passwd").Any(p => p[0] == g[3].Split(',')[0]));
			string group = line[0];
			string user = line[3].Split(',')[0];

			System.Collections.ArrayList members = ShareHelper.GetLocalGroupMembers(Host, new AccountInfo { Value = group });
			System.Collections.ArrayList groups = ShareHelper.GetUserLocalGroups(Host, new AccountInfo { Value = user });

			// Members come back qualified with the computer name and are compared without regard
			// to case. User groups are prefixed with Host.Key as given.
			Assert.Contains(members.Cast<string>(), m => string.Equals(m, Environment.MachineName + @"\" + user, StringComparison.OrdinalIgnoreCase));
			Assert.Contains(Host.Key + @"\" + group, groups.Cast<string>());
			// A user's groups include the primary group from /etc/passwd as well as the explicit
			// memberships.
			Assert.Contains(Host.Key + @"\" + PrimaryGroupOf(user), groups.Cast<string>());
		}

		[Fact]
		public void PrimaryGroupCountsAsMembership()
		{
			// root はどのグループにも列挙されていなくても、/etc/passwd の主グループのメンバー
			string group = PrimaryGroupOf("root");

			System.Collections.ArrayList members = ShareHelper.GetLocalGroupMembers(Host, new AccountInfo { Value = group });

			Assert.Contains(members.Cast<string>(), m => m.EndsWith(@"\root"));
			Assert.Contains(Host.Key + @"\" + group, ShareHelper.GetUserLocalGroups(Host, new AccountInfo { Value = "root" }).Cast<string>());
		}

		[Fact]
		public void UnknownGroupOrUserGivesNull()
		{
			// An unknown name gives null rather than an empty list.
			Assert.Null(ShareHelper.GetLocalGroupMembers(Host, new AccountInfo { Value = "no-such-group" }));
			Assert.Null(ShareHelper.GetUserLocalGroups(Host, new AccountInfo { Value = "no-such-user" }));
		}

		[Fact]
		public void SharesOfTheConfiguration()
		{
			ShareHelper.ShareInfo1[] shares = ShareHelper.EnumerateShares(Host);
			ShareHelper.ShareInfo1 info = new ShareHelper.ShareInfo1();

			// browseable = no の admin$ は一覧に出ない
			Assert.Equal(new[] { "public", "docs" }, shares.Select(s => s.NetName));
			Assert.Equal("Public files", shares[0].Remark);
			// GetShareRemark returns the share's path, /tmp, not the remark shown in the list.
			Assert.Equal("/tmp", ShareHelper.GetShareRemark(Host, "public"));
			// The lookup ignores case: DOCS returns 0 and fills info with the stored name docs.
			// The admin$ share is still found directly although it is absent from the list.
			Assert.Equal(0, ShareHelper.GetShareInfo1(Host.Key, "DOCS", ref info));
			Assert.Equal("docs", info.NetName);
			Assert.Equal("Documents", info.Remark);
			Assert.Equal(0u, info.ShareType);
			Assert.Equal(0, ShareHelper.GetShareInfo1(Host.Key, "admin$", ref info));
		}

		[Fact]
		public void SharePermissionsDefaultToEveryone()
		{
			// public: valid users なし, read only = no → Everyone に変更 (Change)
			SecurityDescriptors.AccessEntry entry = ShareHelper.GetSharePermissions(Host, "public").Single();

			Assert.Equal("S-1-1-0", entry.Identity.Value);
			Assert.Equal(AccessControlType.Allow, entry.Type);
			// Change access is expressed as Modify plus Synchronize.
			Assert.Equal(FileSystemRights.Modify | FileSystemRights.Synchronize, entry.Rights);
		}

		[Fact]
		public void SharePermissionsFromUserLists()
		{
			// docs: invalid users = nobody, write list = root, valid users = root @users, read only = yes
			SecurityDescriptors.AccessEntry[] entries = ShareHelper.GetSharePermissions(Host, "docs");
			FileSystemRights read = FileSystemRights.ReadAndExecute | FileSystemRights.Synchronize;

			// Entries follow the order invalid, write, valid. Nobody is denied full control, root
			// gets change from the write list and read from valid users, and group users gets
			// read, so root appears twice.
			Assert.Equal(new[] { UnixSid("/etc/passwd", "nobody"), UnixSid("/etc/passwd", "root"), UnixSid("/etc/passwd", "root"), UnixSid("/etc/group", "users") },
				entries.Select(e => e.Identity.Value));
			Assert.Equal(new[] { "Deny", "Allow", "Allow", "Allow" }, entries.Select(e => e.Type.ToString()));
			Assert.Equal(new[] { FileSystemRights.FullControl, FileSystemRights.Modify | FileSystemRights.Synchronize, read, read }, entries.Select(e => e.Rights).ToArray());
		}

		[Fact]
		public void MissingShare()
		{
			// Info is pre-filled so the test can show that a failed lookup leaves it untouched.
			ShareHelper.ShareInfo1 info = new ShareHelper.ShareInfo1("unchanged", 0, "");

			// A missing share returns 2310 here, and the remark and permission queries return
			// null.
			Assert.Equal(2310, ShareHelper.GetShareInfo1(Host.Key, "no-such-share", ref info));
			Assert.Equal("unchanged", info.NetName);
			Assert.Null(ShareHelper.GetShareRemark(Host, "no-such-share"));
			Assert.Null(ShareHelper.GetSharePermissions(Host, "no-such-share"));
		}

		[Theory]
		[InlineData(@"X:\dir\file.txt", @"X:\dir\file.txt")]
		[InlineData(@"X:\", "X:")]
		public void DriveLetterPathIsLocal(string path, string fullPath)
		{
			// ドライブは共有に割り当てられていない (WNetGetConnection: ERROR_NOT_CONNECTED)
			ShareHelper.ParsedSharePath parsed = ShareHelper.ParseSharePath(path);

			Assert.Equal("X:", parsed.RootPath);
			Assert.Equal(fullPath, parsed.FullPath);
			Assert.Equal("X:", parsed.ShareName);
			Assert.Equal(Environment.MachineName, parsed.Host.Key);
			Assert.Equal(Environment.MachineName, ShareHelper.GetHostFromPath(path).Key);
		}
	}
}
