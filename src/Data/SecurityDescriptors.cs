using System;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace App.Data
{
	/// <summary>
	/// セキュリティ記述子 (共有のアクセス許可) の読み取り
	/// </summary>
	public class SecurityDescriptors
	{
		/// <summary>
		/// ACE 1 件: 誰に、許可か拒否か、どの権利か
		/// </summary>
		public class AccessEntry
		{
			public IdentityReference Identity;		// SID
			public AccessControlType Type;		// 許可 / 拒否
			public FileSystemRights Rights;		// アクセス マスク
		}

		/// <summary>
		/// 自己相対形式のセキュリティ記述子を読み、DACL の ACE ごとに 1 件返す。
		/// 長さはヘッダの所有者・グループ SID と SACL・DACL の位置と大きさから求める。
		/// </summary>
		/// <param name="descriptor"></param>
		/// <returns></returns>
		public static AccessEntry[] GetAccessEntries(IntPtr descriptor)
		{
			// ヘッダ 20 バイト: Revision, Sbz1, Control, Owner, Group, Sacl, Dacl の各オフセット
			int length = 20;
			for (int i = 0; i < 4; i++)
			{
				int offset = Marshal.ReadInt32(descriptor, 4 + i * 4);
				if (offset != 0)
				{
					// SID は 8 + 4 * SubAuthorityCount バイト、ACL は AclSize バイト
					int size = (i < 2) ? 8 + 4 * Marshal.ReadByte(descriptor, offset + 1) : (ushort)Marshal.ReadInt16(descriptor, offset + 2);
					length = Math.Max(length, offset + size);
				}
			}

			byte[] bytes = new byte[length];
			Marshal.Copy(descriptor, bytes, 0, length);
			RawSecurityDescriptor sd = new RawSecurityDescriptor(bytes, 0);

			AccessEntry[] entries = new AccessEntry[sd.DiscretionaryAcl.Count];
			for (int i = 0; i < entries.Length; i++)
			{
				CommonAce ace = (CommonAce)sd.DiscretionaryAcl[i];
				entries[i] = new AccessEntry();
				entries[i].Identity = ace.SecurityIdentifier;
				entries[i].Type = (ace.AceQualifier == AceQualifier.AccessAllowed) ? AccessControlType.Allow : AccessControlType.Deny;
				entries[i].Rights = (FileSystemRights)ace.AccessMask;
			}
			return entries;
		}
	}
}
