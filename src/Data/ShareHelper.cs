using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;

namespace App.Data
{
	/// <summary>
	/// Win32 API の呼び出し ラッパ
	/// </summary>
	public class ShareHelper
	{
		#region Win32 関係の定数定義

		/// <summary>
		/// NET_API_STATUS
		/// </summary>
		private enum NetErrorCode : uint
		{
			/// <summary>
			/// 0
			/// </summary>
			NoError =						0,
			InvalidComputer =						2100,
			/// <summary>
			/// NERR_UnknownDevDir
			/// </summary>
			GroupNotFound =		2116,
			UserNotFound =	2118,
			/// <summary>
			/// NERR_BufTooSmall
			/// </summary>
			BufferTooSmallCode =					2123,
		}

		private const	      int NerrSuccess	= 0;
		private const uint MaxPreferredLength	= 0xffffffff;
		private const        int ErrorSuccess		= 0;
		private const        int ErrorAccessDenied		= 5;
		private const        int ErrorInvalidLevel		= 124;
		private const        int ErrorInvalidParameter		= 87;
		private const        int ErrorMoreData		= 234;
		private const        int ErrorNotEnoughMemory		= 8;
		private const        int NerrBufTooSmall		= 2123;
		private const        int NerrNetNameNotFound		= 2310;

		public const string PermissionNotice			= "①「Administrators または Account Operators ローカルグループのメンバ、あるいは Communication Operators、Print Operators、Server Operators のいずれかのグループのメンバだけが共有情報を参照できます。」②「 Windows XP, Vista等の簡易ネットワーク共有の場合は権限が表示できません。」";

		#endregion

		#region PInvoke

		[DllImport("netapi32", CharSet = CharSet.Auto)]
			static extern private int NetApiBufferFree(
				[In] IntPtr buffer);

		/// <summary>
		/// NetServerGetInfo
		/// </summary>
		[DllImport("Netapi32.dll", CharSet = CharSet.Auto, SetLastError=true)]
			static extern private int NetServerGetInfo(
			string servername,	// LPWSTR servername,
			int level,		// DWORD level,
			out IntPtr bufptr	// LPBYTE *bufptr
			);

		[DllImport("Netapi32.dll", CharSet = CharSet.Auto, SetLastError=true)]
			static extern private int NetGetJoinInformation(
			string server,		// LPCWSTR lpServer
			out IntPtr nameBuffer,		// PWSTR *lpNameBuffer,
			out ShareHelper.JoinStatus bufferType		// PNETSETUP_JOIN_STATUS BufferType
			);

		/// <summary>
		/// NetLocalGroupGetMembers
		/// </summary>
        [DllImport("Netapi32.dll", CharSet = CharSet.Auto)]
        static extern private int NetLocalGroupGetMembers(
			[MarshalAs(UnmanagedType.LPWStr)] string servername,	// LPCWSTR servername
			[MarshalAs(UnmanagedType.LPWStr)] string localgroupname,	// LPCWSTR localgroupname
			int level,											// DWORD level
			out IntPtr bufptr,									// LPBYTE *bufptr
			int prefmaxlen,											// DWORD prefmaxlen
			out int entriesread,										// LPDWORD entriesread
			out int totalentries,										// LPDWORD totalentries
			ref int resumeHandle										// PDWORD_PTR resume_handle
			);

		[DllImport("Netapi32.dll", CharSet = CharSet.Auto, SetLastError=true)]
			static extern private int NetUserGetLocalGroups(
			[MarshalAs(UnmanagedType.LPWStr)] string servername,	// LPCWSTR servername
			[MarshalAs(UnmanagedType.LPWStr)] string username,	// LPCWSTR username
			int level,						// DWORD level
			int flags,						// DWORD flags
			out IntPtr bufptr,				// LPBYTE *bufptr
			int prefmaxlen,						// DWORD prefmaxlen
			out int entriesread,					// LPDWORD entriesread
			out int totalentries					// LPDWORD totalentries
			);

		/// <summary>
		/// NetShareEnum
		/// </summary>
		[DllImport("Netapi32.dll", CharSet=CharSet.Auto)]
			static extern private int NetShareEnum(
				System.Text.StringBuilder serverName,
				int level,
				ref IntPtr bufPtr,
				uint prefmaxlen,
				ref int entriesread,
				ref int totalentries,
				ref int resumeHandle
			);

		/// <summary>
		/// NetShareGetInfo
		/// </summary>
		[DllImport("netapi32",CharSet=CharSet.Auto)]		
		static extern private int NetShareGetInfo(
			[MarshalAs(UnmanagedType.LPWStr)] string serverName,	// Server
			[MarshalAs(UnmanagedType.LPWStr)] string netName,	// NetName
			ShareHelper.ShareInfoLevel level,	// Level
			out IntPtr bufPtr	// Buffer
			);

		#endregion

		/// <summary>
		/// サーバ/ﾄﾞﾒｲﾝ名を返す
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private static ComputerInfo ExtractHost(string path)
		{
			// Defaults to an empty host for any path that does not start with \\, for example a
			// relative path.
			ComputerInfo result;
			result.Key = "";
			if(path.StartsWith(@"\\"))
			{
				// For "\\srv\share\dir" the next backslash is at index 5, so the host is "srv";
				// for "\\srv" there is none and everything after the \\ is taken.
				int index=path.IndexOf(@"\",@"\\".Length);
				if(index==-1)
				{
					//先頭の\\をけずる
					result.Key=path.Substring(@"\\".Length);
				}
				else
				{
					//先頭の\\から\までをけずる
					result.Key=path.Substring(@"\\".Length,index-@"\\".Length);
				}
			}
			return result;
		}

		/// <summary>
		/// サーバ名がローカルサーバ名かどうか
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static bool IsLocalMachine(string path)
		{
			if(string.Compare(ShareHelper.GetHostFromPath(path).Key,AdSearcher.GetMachineInfo().Size, true)==0)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// FileSystem上の絶対ﾊﾟｽからUNCﾊﾟｽを求める
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static ParsedSharePath ParseSharePath(string path)
		{
			ParsedSharePath result=new ShareHelper.ParsedSharePath();

			int index;
			index=path.IndexOf(":");
			if(index==-1)
			{
				//UNCﾊﾟｽと仮定

				//サーバーからのIndex検索
				int serverIndex;
				// For "\\srv\share\dir", serverIndex is 5 and shareIndex is 11, so RootPath
				// becomes "\\srv\share"; "\\srv" has neither, and the whole path is the root.
				serverIndex=path.IndexOf(@"\",@"\\".Length);
				int shareIndex=-1;
				if(serverIndex!=-1)
				{
					shareIndex=path.IndexOf(@"\",serverIndex+@"\".Length);
				}
				if(shareIndex==-1)
				{
					//サーバー+共有までのパスかと思っているので
					//サーバー部分を取り出してそのままでよい
					result.RootPath=path;
				}
				else
				{
					//共有以下のパスなので（サーバー名）＋共有名までを取り出して
					//返してあげたい
					result.RootPath=path.Substring(0,shareIndex);
				}

				result.FullPath=path;
			}
			else
			{
				//ﾄﾞﾗｲﾌﾞ文字ｺﾛﾝと見なして':'で区切る
				string drive=path.Substring(0,index+1);
				
				// If GetUncPath returns "", the drive is treated as local and the drive letter, such as
				// "X:", becomes the root.
				string uncPath=NameResolver.GetUncPath(drive);

				if(uncPath=="")
				{
					result.RootPath=path.Substring(0,index+1);//X:
				}
				else
				{
					result.RootPath=uncPath;
				}

				// For "X:\dir" with index 1, anything past position 3 is appended, so FullPath
				// becomes RootPath + "\dir".
				if(path.Length>index+@"\".Length+1)
				{
					result.FullPath=result.RootPath+@"\"+path.Substring(index+@"\".Length+1);//完全相対表示;
				}
				else
				{
					result.FullPath=result.RootPath;
				}
			}

			//末端が\になるのを防ぐ
			if(result.FullPath.Substring(result.FullPath.Length-1,1)==@"\")
			{
				result.FullPath=result.FullPath.Substring(0,result.FullPath.Length-1);
			}

			//dir
			int rootIndex;
			// For a local root such as "X:", no backslash is found and IndexOf returns -1, so
			// ShareName becomes the whole root, "X:".
			rootIndex=result.RootPath.IndexOf(@"\",@"\\".Length);
			result.ShareName=result.RootPath.Substring(rootIndex+@"\".Length);
			result.Host.Key = ShareHelper.GetHostFromPath(path).Key;

			return result;
		}

		/// <summary>
		/// 共有ルートかどうか
		/// </summary>
		/// <param name="check"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public static bool IsShareRoot(bool check,string path)
		{
			if(check)
			{
				ShareHelper.ParsedSharePath result=ShareHelper.ParseSharePath(path);
				if(result.FullPath.StartsWith(@"\\")==true)
				{
					//'\\' から始まるとき
					int index=result.FullPath.IndexOf(@"\",@"\\".Length);
					if(index==-1) throw new Exception("Error; IsShareRoot; ありえない処理です。");
					// True only when nothing follows the share segment, for example "\\srv\share";
					// drive-letter paths that map to a local drive never start with \\ and are
					// reported false.
					index=result.FullPath.IndexOf(@"\",index+1);
					if(index==-1) return true;
				}

			}
			return false;
		}

		/// <summary>
		/// サーバ/ﾄﾞﾒｲﾝ名を返す
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static ComputerInfo GetHostFromPath(string path)
		{
			ComputerInfo result;
			result.Key = "";
			int index;
			index = path.IndexOf(":");
			if(index==-1)
			{
				result = ShareHelper.ExtractHost(path);
			}
			else
			{
				string drive=path.Substring(0,index+1);

				string uncPath=NameResolver.GetUncPath(drive);

				if(uncPath=="")
				{
					// Unmapped drive letters are taken to be on the local machine.
					result.Key=AdSearcher.GetMachineInfo().Size;//like X:
				}
				else
				{
					result = ShareHelper.ExtractHost(uncPath);
				}
			}
			return result;
		}

		/// <summary>
		/// ドメインコントローラかどうか
		/// </summary>
		/// <param name="computer"></param>
		/// <returns></returns>
		public static bool IsDomainController(ComputerInfo computer)
		{
			ShareHelper.ServerInfo101 result= ShareHelper.GetServerInfo(
				  computer);
			// The result is true for either a primary or a backup controller flag. An unreachable
			// host has ServerType 0 and reads as false.
			if ((result.ServerType & (int)ShareHelper.ServerTypeFlags.DomainController) == (int)ShareHelper.ServerTypeFlags.DomainController ||
				(result.ServerType & (int)ShareHelper.ServerTypeFlags.BackupDomainController) == (int)ShareHelper.ServerTypeFlags.BackupDomainController) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// ドメイン名を返す
		/// </summary>
		/// <param name="computer"></param>
		/// <returns></returns>
		public static ResolvedName ResolveDomainName(ComputerInfo computer)
		{
			if(ShareHelper.domainNameCache==null)
			{
				ShareHelper.domainNameCache=new System.Collections.Hashtable();
			}

			if(ShareHelper.domainNameCache.ContainsKey(computer.Key))
			{
				return (ResolvedName)ShareHelper.domainNameCache[computer.Key];
			}
			else
			{
				//default
				ResolvedName resolved;
				resolved.Name=computer.Key;

				// Only domain controllers are mapped to their domain name; any other machine
				// resolves to its own host name.
				if(ShareHelper.IsDomainController(
					computer))
				{
					// domain?
					ShareHelper.JoinInformation joinInfo;
					joinInfo = ShareHelper.GetJoinInformation(
						computer.Key);
					switch(joinInfo.JoinStatus)
					{
						default:	// 不明
							break;
						case	ShareHelper.JoinStatus.Domain:			// ﾄﾞﾒｲﾝ
						{
							resolved.Name = joinInfo.DomainName;
						}
							break;
						case	ShareHelper.JoinStatus.Unknown:			// 不明
						case	ShareHelper.JoinStatus.Unjoined:			// 未参加
						case ShareHelper.JoinStatus.Workgroup:			// ﾜｰｸｸﾞﾙｰﾌﾟ
							break;
					}
				}

				// The cache key is the host name as given, and Hashtable keys are case-sensitive,
				// so "SRV" and "srv" are looked up and cached separately.
				ShareHelper.domainNameCache[computer.Key]=resolved;
				return resolved;
			}
		}

		/// <summary>
		/// ドメイン名を返す
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static ResolvedName ResolveHostName(string path)
		{
			ComputerInfo computer = ShareHelper.GetHostFromPath(path);
			return ShareHelper.ResolveDomainName(computer);
		}

		/// <summary>
		/// サーバ種別が取得できるサーバかどうか
		/// </summary>
		/// <param name="computer"></param>
		/// <returns></returns>
		public static bool IsServer(ComputerInfo computer)
		{
			ShareHelper.ServerInfo101 result= GetServerInfo(computer);
			
			// Any set type bit counts, including Workstation alone, so this means "answered
			// NetServerGetInfo", not "is a server OS".
			if (result.ServerType != 0) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// ワークステーションやサーバサービスが動いているかどうかをチェック
		/// </summary>
		/// <param name="computer"></param>
		/// <returns></returns>
		public static ShareHelper.ServerInfo101 GetServerInfo(ComputerInfo computer)
		{
			// -------------- ｻｰﾊﾞ稼動ﾁｪｯｸ処理宣言 --------------------
			IntPtr ptiBuffer = System.IntPtr.Zero;
			ShareHelper.ServerInfo101 info;
			try
			{

				if(ShareHelper.serverInfoCache==null)
				{
					ShareHelper.serverInfoCache=new System.Collections.Hashtable();
				}

				if(ShareHelper.serverInfoCache.ContainsKey(computer.Key))
				{
					info=(ShareHelper.ServerInfo101)ShareHelper.serverInfoCache[computer.Key];
				}
				else
				{

					ShareHelper.ServerInfo101 servInf;
					// Level 101 matches the SERVER_INFO_101 layout of ServerInfo101. Any failure
					// caches emptyServerInfo, whose ServerType is 0, so an unreachable host is
					// reported as not a server until the process restarts.
					if(ShareHelper.NetServerGetInfo(computer.Key, 101, out ptiBuffer)==(int)NetErrorCode.NoError)
					{
						// PtrToStructure copies the strings into managed memory, so the cached
						// value stays usable after the buffer is freed in finally.
						servInf = (ShareHelper.ServerInfo101) System.Runtime.InteropServices.Marshal.PtrToStructure(ptiBuffer,typeof(ShareHelper.ServerInfo101));
					}
					else
					{
						servInf=ShareHelper.emptyServerInfo;//値なし
					}
					// Both success and failure are cached per host name, so a transient network
					// failure is remembered for the life of the process.
					ShareHelper.serverInfoCache[computer.Key]=servInf;//値なし
					info=servInf;
				}
			}
			finally
			{
				if (ptiBuffer != IntPtr.Zero) {
					NetApiBufferFree(ptiBuffer);
				}
			}
			return info;
		}


		/// <summary>
		/// ドメインまたはワークグループに追加されているか、NT 4.0 以前のドメインのメンバで、現在接続しているかどうか
		/// </summary>
		/// <param name="serverName">ドメインまたはサーバー名</param>
		/// <returns></returns>
		public static ShareHelper.JoinInformation GetJoinInformation(string serverName)
		{
			if(ShareHelper.joinInfoCache==null)
				ShareHelper.joinInfoCache = new System.Collections.Hashtable();

			if(ShareHelper.joinInfoCache.ContainsKey(serverName))
			{
				return (ShareHelper.JoinInformation)ShareHelper.joinInfoCache[serverName];
			}
			IntPtr sptr = System.IntPtr.Zero;
			ShareHelper.JoinInformation result;
			result.JoinStatus = ShareHelper.JoinStatus.Unknown;
			result.DomainName="";

			try
			{
				// The domain or workgroup name is read only for those two states; for Unknown or
				// Unjoined, DomainName stays "".
				if(ShareHelper.NetGetJoinInformation(serverName, out sptr, out result.JoinStatus)==0) {
					if (result.JoinStatus == ShareHelper.JoinStatus.Domain || result.JoinStatus == ShareHelper.JoinStatus.Workgroup) {																// ﾄﾞﾒｲﾝ / ﾜｰｸｸﾞﾙｰﾌﾟ
						result.DomainName = Marshal.PtrToStringAuto(sptr);
					}
				}
				// Results are cached per server name even when the call fails, so a failed lookup
				// is not retried.
				ShareHelper.joinInfoCache[serverName] = result;

			}
			finally
			{
				if (sptr != IntPtr.Zero) {
					NetApiBufferFree(
						sptr);
				}
			}
			return result;
		}
		/// <summary>
		/// ドメイン環境かどうかを返します。初回起動時に取得処理をします。
		/// </summary>
		public static bool IsDomainJoined
		{
			get
			{
				if(ShareHelper.domainJoinedCache==null)
				{
					// Computed once on first access and boxed in an object so that null can mean
					// "not yet checked".
					ShareHelper.domainJoinedCache= ShareHelper.GetJoinInformation(
						AdSearcher.GetMachineInfo().Size).JoinStatus == ShareHelper.JoinStatus.Domain;
				}
				return (bool)(ShareHelper.domainJoinedCache);
			}
		}

		/// <summary>
		/// 指定されたローカル グループのメンバーの名前を取得し設定する
		/// </summary>
		/// <param name="computer"></param>
		/// <param name="account"></param>
		/// <returns></returns>
		public static ArrayList GetLocalGroupMembers(ComputerInfo computer,AccountInfo account)
		{
            ArrayList memberNames = null;
			IntPtr ptiBuffer = System.IntPtr.Zero;
			try
			{
				int pti, ptiStat;
				int ptiResume= 0;
				ShareHelper.GroupMemberInfo[] members;
				
				// Level 2 returns LOCALGROUP_MEMBERS_INFO_2, matching the SID, SidUsage and
				// domain-qualified name layout of GroupMemberInfo; -1 is MAX_PREFERRED_LENGTH, so
				// all members come back in one call.
				if (ShareHelper.NetLocalGroupGetMembers(
					computer.Key, 
					account.Value, 
					(int)ShareHelper.NetSetupFlags.Mode2,									// ﾚﾍﾞﾙ：ｾﾝﾁﾈﾙ識別子の指定(S-1-5-21-....)
					out ptiBuffer,									// ﾊﾟｹｯﾄ：受信ﾊﾞｯﾌｧｱﾄﾞﾚｽ
					-1,											// ﾊﾟｹｯﾄ：受信最大長
					out pti,										// 受信件数
					out ptiStat,									// 残件数
					ref ptiResume									// ﾚｼﾞｭｰﾑﾊﾝﾄﾞﾙ
					) == 0) {
					if (pti > 0) {
						members = new ShareHelper.GroupMemberInfo[pti];
						memberNames = new System.Collections.ArrayList();
						IntPtr RPTR = ptiBuffer;
						for (int i = 0; i < pti; ++i) {
							members[i] = (ShareHelper.GroupMemberInfo)Marshal.PtrToStructure(RPTR, typeof(ShareHelper.GroupMemberInfo));
							// The pointer advances as a 64-bit value, so the walk holds in a 32- or
							// 64-bit process; each entry is Marshal.SizeOf(GroupMemberInfo) bytes,
							// the size of one LOCALGROUP_MEMBERS_INFO_2 record.
							RPTR = new IntPtr(RPTR.ToInt64() + Marshal.SizeOf(typeof(ShareHelper.GroupMemberInfo)));	// 受信配列位置更新
							// Only the name is kept; the SID pointer lives in ptiBuffer and is
							// invalid once the buffer is freed below.
							memberNames.Add(members[i].MemberName);
						}
					}
				}
			}
			finally
			{
				if (ptiBuffer != IntPtr.Zero) {
					NetApiBufferFree(
						ptiBuffer);
				}
			}

            // Returns null, not an empty list, when the call fails or the group has no members;
            // callers must check for null.
            return memberNames;
        }
        public static void RunGroupMembersSample()
        {
            System.Console.WriteLine("Start SampleGetLocalGroupMembers");

            System.Collections.ArrayList a1 = new ArrayList();

            System.Console.WriteLine("End SampleGetLocalGroupMembers");
        }


		/// <summary>
		/// ユーザーが属しているローカル グループの名前を返す。
		/// </summary>
		/// <param name="computer"></param>
		/// <param name="account"></param>
		/// <returns></returns>
		public static ArrayList GetUserLocalGroups(ComputerInfo computer,AccountInfo account)
		{
            ArrayList groupNames = null;
			IntPtr ptiBuffer = System.IntPtr.Zero;
			try
			{
				int pti, ptiStat, ptiFlg = 0;
			
				// Level 0 returns LOCALGROUP_USERS_INFO_0, one group-name pointer per entry,
				// matching LocalGroupUserInfo; -1 is MAX_PREFERRED_LENGTH, so all groups come back
				// in one call.
				if(ShareHelper.NetUserGetLocalGroups(
					computer.Key,
					account.Value, 
					0,
					ptiFlg,
					out ptiBuffer,
					-1,
					out pti,
					out ptiStat)==0)
				{
					// ptiFlg is always 0 here, so this check never throws.
					if (ptiFlg > 1)
						throw new Exception("Flags can only be 0 or 1");

					if (pti > 0)
					{
						ShareHelper.LocalGroupUserInfo[] gui = new ShareHelper.LocalGroupUserInfo[pti];

						IntPtr RPTR = ptiBuffer;
						groupNames = new ArrayList();

						for (int i = 0; i < pti; ++i)
						{
							gui[i] = (ShareHelper.LocalGroupUserInfo)Marshal.PtrToStructure(RPTR, typeof(ShareHelper.LocalGroupUserInfo));
							// 受信配列位置更新
							RPTR = new IntPtr(RPTR.ToInt64() + Marshal.SizeOf(typeof(ShareHelper.LocalGroupUserInfo)));

							// Each group is prefixed with the queried computer name, for example
							// "SRV01\Administrators", so entries can be told apart from domain
							// groups.
							groupNames.Add(computer.Key + @"\" + gui[i].GroupName);
						}
					}
				}
			}
			finally
			{
				if (ptiBuffer != IntPtr.Zero) {
					NetApiBufferFree(
						ptiBuffer);
				}
			}

            // Null on failure or when the user is in no local group.
            return groupNames;
        }
        public static void Reserved()
        {
        }

        // Structure SHARE_INFO_1
        // http://msdn2.microsoft.com/en-us/library/ms712525.aspx
        //
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct ShareInfo1
        {
            public string NetName;
            public uint ShareType;
            public string Remark;
			public ShareInfo1(string netName, uint shareType,string remark)
			{
				this.NetName = netName;
				this.ShareType = shareType;
				this.Remark = remark;
			}
			public override string ToString()
			{
				return this.NetName;
			}


        }

		public static ShareInfo1[] EnumerateShares(ComputerInfo computer)
		{
			//返却用
			System.Collections.Generic.List<ShareInfo1> sis =
				null;

			//ポインタをとる
			IntPtr shareInfoPointer = System.IntPtr.Zero;
			try
			{
				int cntRec, cntTotal, resumeHandle;
				cntRec = cntTotal = resumeHandle = 0;
				int share_info_size = Marshal.SizeOf(typeof(ShareInfo1));

				// Invoke the NetShareEnum function.

				System.Text.StringBuilder serverName = new System.Text.StringBuilder(computer.Key);

				// With MaxPreferredLength as the preferred length, the function allocates one buffer
				// for all entries, so resumeHandle is passed once and never looped on.
				int code = ShareHelper.NetShareEnum(serverName, 1, ref shareInfoPointer, MaxPreferredLength, ref cntRec, ref cntTotal, ref resumeHandle);

				if (code == 0)
				{
					// Loop through the entries;

					System.IntPtr p = shareInfoPointer;
					for (int i = 0; i < cntRec; i++)
					{
						ShareInfo1 share = (ShareInfo1)Marshal.PtrToStructure(p, typeof(ShareInfo1));

						if (sis == null)
						{
							sis = new System.Collections.Generic.List<ShareInfo1>();
						}
						sis.Add(share);
						// The pointer advances by the marshalled size of ShareInfo1, which is two
						// string pointers and a uint: 12 bytes per entry in a 32-bit process, 24
						// in a 64-bit one.
						p = new IntPtr(p.ToInt64() + share_info_size); // Move the pointer

					}
				}
				else
				{
					//エラー
					sis = new System.Collections.Generic.List<ShareInfo1>();
					// On failure, the error code goes back to the caller as a single entry named
					// "ERROR=<code>" with type 10, not as an exception; callers that list share
					// names will show it as a share.
					sis.Add(new ShareInfo1("ERROR=" + code.ToString(),10,string.Empty));
				}
			}
			finally
			{
				//最後にポインタをお返しする。
				if (shareInfoPointer != IntPtr.Zero)
				{
					NetApiBufferFree(shareInfoPointer);
				}
			}
			// Null only when the call succeeded with zero entries; failure always yields the
			// one-element error array.
			if (sis == null)
			{
				return null;
			}
			return sis.ToArray();

		}

		/// <summary>
		/// 5	The user does not have access to the requested information.
		/// 124	The value specified for the level parameter is invalid.　
		/// 87	The specified parameter is invalid.　
		/// 234		More entries are available. Specify a large enough buffer to receive all entries.　
		/// 8	Insufficient memory is available.　
		/// 2123	The supplied buffer is too small.
		/// 2310	The share name does not exist.　 
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		private static string GetShareErrorMessage(int code)
		{

			switch(code)
			{
				case ErrorAccessDenied:
					return "The user does not have access to the requested information.";
				case ErrorInvalidLevel:
					return "The value specified for the level parameter is invalid.";
				case ErrorInvalidParameter:
					return "The specified parameter is invalid.";
				case ErrorMoreData:
					return "More entries are available. Specify a large enough buffer to receive all entries.";
				case ErrorNotEnoughMemory:
					return "Insufficient memory is available.";
				case NerrBufTooSmall:
					return "The supplied buffer is too small.";
				case NerrNetNameNotFound:
					return "The share name does not exist.";
				default:
					return null;
			}
		}
		/// <summary>
		/// share のパス取得
		/// </summary>
		/// <param name="computer"></param>
		/// <param name="shareName"></param>
		/// <returns></returns>
		public static string GetShareRemark(ComputerInfo computer, string shareName)
		{
			IntPtr ptiInfo = System.IntPtr.Zero;
			try
			{

				string rt = null;
				int status = ShareHelper.NetShareGetInfo(
					computer.Key,
					shareName, 
					ShareHelper.ShareInfoLevel.Level2,
					out ptiInfo);

				if (status == 0)
				{
					
					ShareHelper.ShareInfo2 lstSharInf2 = (ShareHelper.ShareInfo2)Marshal.PtrToStructure(ptiInfo, typeof(ShareHelper.ShareInfo2));
					// Despite the method name, this returns the local path of the share, not its
					// remark; the result is null on any nonzero status.
					rt = lstSharInf2.Path;
				}
				return rt;
			}
			finally
			{
				//最後にポインタをお返しする。
				if (ptiInfo != IntPtr.Zero)
				{
					NetApiBufferFree(
						ptiInfo);
				}
			}

		}

		/// <summary>
		/// share のセキュリティー情報を返す
		/// </summary>
		/// <param name="computer"></param>
		/// <param name="shareName"></param>
		/// <returns></returns>
		public static SecurityDescriptors.AccessEntry[] GetSharePermissions(ComputerInfo computer, string shareName)
		{
			IntPtr ptiInfo = System.IntPtr.Zero;
			try
			{
				int status = ShareHelper.NetShareGetInfo(
					computer.Key,
					shareName,
					ShareInfoLevel.Level502,
					out ptiInfo);

				if (status == 0)
				{
					//share に関する情報を取得
					ShareHelper.ShareInfo502 shareInfo = (ShareHelper.ShareInfo502)Marshal.PtrToStructure(ptiInfo, typeof(ShareHelper.ShareInfo502));
					try
					{
						// Any failure while reading the descriptor is swallowed and ends as a null
						// result, the same as a failed NetShareGetInfo call.
						return SecurityDescriptors.GetAccessEntries(shareInfo.SecurityDescriptor);
					}
					catch
					{

					}
				}
				return null;
			}
			finally
			{
				//最後にポインタをお返しする。
				if (ptiInfo != IntPtr.Zero)
				{
					NetApiBufferFree(
						ptiInfo);
				}
			}

		}
		public static int GetShareInfo1(string serverName, string shareName, ref ShareInfo1 info)
		{
			IntPtr ptiInfo = System.IntPtr.Zero;
			try
			{
				int status = ShareHelper.NetShareGetInfo(
					serverName,
					shareName, 
					ShareHelper.ShareInfoLevel.Level1,
					out ptiInfo);

				if (status == 0)
				{
					// info is left unchanged unless the status is 0; the status is returned so
					// callers can map it through GetShareErrorMessage.
					info = (ShareHelper.ShareInfo1)Marshal.PtrToStructure(ptiInfo, typeof(ShareHelper.ShareInfo1));
				}
				return status;
			}
			finally
			{
				//最後にポインタをお返しする。
				if (ptiInfo != IntPtr.Zero)
				{
					NetApiBufferFree(
						ptiInfo);
				}
			}
		}


		#region GetShare

		/// <summary>
		/// NetShareGetInfo
		/// </summary>
		private enum ShareInfoLevel : int
		{
			Level0	= 0,				// SHARE_INFO_0  共有名情報
			Level1	= 1,				// SHARE_INFO_1  共有名、ﾀｲﾌﾟ、ｺﾒﾝﾄ情報
			Level2	= 2,				// SHARE_INFO_2  全情報
			Level50	= 50,				// SHARE_INFO_50 RAP情報
			Level501	= 501,				// SHARE_INFO_501  サーバごとの可能文字数
			Level502	= 502,				// SHARE_INFO_502  全情報、最大可能文字数
			Level1005	= 1005				// SHARE_INFO_1005 特殊ﾌｫﾙﾀﾞ情報
		}

		// 戻り値
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
			internal struct LocalGroupUserInfo
			{
				[MarshalAs(UnmanagedType.LPWStr)]	internal string GroupName;				// Group name
			}

		/// <summary>
		/// 共有名情報。STANDARD構造体
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		private struct ShareInfo2
		{
			[MarshalAs(UnmanagedType.LPWStr)]public string NetName;// 共有名
			[MarshalAs(UnmanagedType.U4)]public uint ShareType;	// 共有の種類
			[MarshalAs(UnmanagedType.LPWStr)]public string Remark;	// comment text
			[MarshalAs(UnmanagedType.U4)]public uint Permissions;	// ユーザが接続可能かどうか(ユーザー制限がしかれている）
			[MarshalAs(UnmanagedType.U4)]public uint MaxUses;	// 最大ユーザ数
			[MarshalAs(UnmanagedType.U4)]public uint CurrentUses;	// 現在のユーザ数
			[MarshalAs(UnmanagedType.LPWStr)]public string Path;	// パス
			[MarshalAs(UnmanagedType.LPWStr)]public string Password;	// パスワード
		}

		/// <summary>
		/// 共有名情報。 SECURITY構造体
		///
		/// </summary>
		private struct ShareInfo502
		{
			[MarshalAs(UnmanagedType.LPWStr)]public string NetName;// 共有名
			[MarshalAs(UnmanagedType.U4)]public uint ShareType;	// 共有の種類
			[MarshalAs(UnmanagedType.LPWStr)]public string Remark;	// comment text
			/// <summary>
			/// These fields are declared int but marshalled as U4, so values above int.MaxValue,
			/// such as an unlimited MaxUses, read back as negative.
			/// </summary>
			[MarshalAs(UnmanagedType.U4)]public int Permissions;	// ユーザが接続可能かどうか(ユーザー制限がしかれている）
			[MarshalAs(UnmanagedType.U4)]public int MaxUses;	// 最大ユーザ数
			[MarshalAs(UnmanagedType.U4)]public int CurrentUses;	// 現在のユーザ数
			[MarshalAs(UnmanagedType.LPWStr)]public string Path;	// パス
			/// <summary>
			/// Kept as a raw IntPtr so that marshalling never reads the password string.
			/// </summary>
			public IntPtr Password;	// パスワード

			public int SecurityDescriptorLength;

			public IntPtr SecurityDescriptor;	// セキュリティ記述子
		}

		#endregion

		#region GetComputer

		public struct ParsedSharePath
		{
			public ComputerInfo Host;
			public string FullPath;
			public string RootPath;
			public string ShareName;
		}

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			public struct ServerInfo101 
			{ 
				public int PlatformId;					// ﾌﾟﾗｯﾄﾌｫｰﾑ ID
				[MarshalAs(UnmanagedType.LPTStr)]	public string ServerName;		// ｺﾝﾋﾟｭｰﾀ名
				public int MajorVersion;					// ﾍﾞｰｽﾊﾞｰｼﾞｮﾝ
				public int MinorVersion;					// ﾍﾞｰｽﾏｲﾅｰﾊﾞｰｼﾞｮﾝ
				public int ServerType;					// ｻｰﾊﾞ種別
				[MarshalAs(UnmanagedType.LPTStr)]	public string Comment;		// ｺﾒﾝﾄ
			}

		/// <summary>
		/// NetServerGetInfo
		/// </summary>
		public enum ServiceStatus:uint
		{
			Code300	= 300,
			Code400	= 400,
			Code500	= 500,
			Code600	= 600,
			Code700	= 700			// SERVER_INFO_101 Win32型
		}

		[System.Flags]
		public enum ServerTypeFlags : uint
		{
			// サーバー情報取得関数（NetServerGetInfo）の第３引数で検査。
			Workstation				= 0x00000001,
			Server				= 0x00000002,
			SqlServer				= 0x00000004,
			DomainController				= 0x00000008,
			BackupDomainController				= 0x00000010,

			TimeSource				= 0x00000020,
			AppleFilingProtocol				= 0x00000040,
			Novell				= 0x00000080,
			DomainMember				= 0x00000100,
			PrintQueueServer				= 0x00000200,
			DialinServer				= 0x00000400,

			UnixServer				= 0x00000800,
			/// <summary>
			/// Unix and Xenix share bit 0x800, so a flag test cannot tell them apart.
			/// </summary>
			XenixServer				= 0x00000800,
			NtServer				= 0x00001000,

			MfpServer				= 0x00002000,
			ServerNt				= 0x00004000,
			ClusterServer				= 0x00008000,
			DistributedFileSystem				= 0x00010000,
			NtOnly				= 0x00020000,
			PotentialBrowser				= 0x00040000,
			BackupBrowser				= 0x00080000,
			MasterBrowser				= 0x00100000,
			DomainMaster				= 0x00200000,
			ServerOsf				= 0x00400000,
			ServerVnt				= 0x00800000,

			LocalListOnly				= 0x01000000,
			DomainEnum				= 0x02000000,
			Print				= 0x04000000,
			Terminal				= 0x10000000,

			ClusterVsServer				= 0x20000000,
			DceRpc				= 0x40000000,
			Alternate				= 0x80000000,
			All				= 0xffffffff,
		}


		/// <summary>
		/// NetJoin..
		/// </summary>
		public enum JoinStatus
		{
			Unknown		    = 0,			// 不明
			Unjoined 			= 1,			// 未参加
			Workgroup 			= 2,			// ﾜｰｸｸﾞﾙｰﾌﾟ
			Domain				= 3,			// ﾄﾞﾒｲﾝ
		}
		/// <summary>
		/// NetLocalGroupGetMembers
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			internal struct StringPair
			{
				[MarshalAs(UnmanagedType.LPWStr)]	public string First;		// 許可ﾕｰｻﾞ - ｾﾝﾁﾈﾙ識別子(S-1-5-...)
				[MarshalAs(UnmanagedType.LPWStr)]	public string Second;		// 許可ﾕｰｻﾞ - 名前付きの場合
			}

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			public struct GroupMemberInfo
			{
				public IntPtr Sid;
				public int SidUsage;
				[MarshalAs(UnmanagedType.LPWStr)] public string MemberName;
			}
		public struct JoinInformation
		{
			/// <summary>
			/// ドメイン環境かどうか
			/// </summary>
			public ShareHelper.JoinStatus JoinStatus;

			/// <summary>
			/// ドメイン名
			/// </summary>
			public string DomainName;
		}
		
		public enum NetSetupFlags : uint
		{
			Mode0		= 0,
			Mode1		= 1,
			Mode2		= 2,
			Mode3		= 3,
			ResourceShare		= 0x80000000,	// リソース共有
		}

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public struct NameHolder
		{
			public string Name;		// ComputerName
		}
		#endregion

		#region Instance

		private static System.Collections.Hashtable domainNameCache=null;
		private static System.Collections.Hashtable serverInfoCache=null;
		private static System.Collections.Hashtable joinInfoCache = null;
		private static object domainJoinedCache = null;
		private static ShareHelper.ServerInfo101 emptyServerInfo;
		#endregion
	}
}
