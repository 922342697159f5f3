using System;
using System.Text;
using System.Runtime.InteropServices;

namespace App.Data
{
	/// <summary>
	/// ネットワーク ドライブの接続先
	/// </summary>
	public class NameResolver
	{
		/// <summary>
		/// WNetGetConnection
		/// </summary>
		[DllImport("mpr.dll", CharSet = CharSet.Auto)]
			static extern private int WNetGetConnection(
			string localName,		// LPCTSTR lpLocalName
			StringBuilder remoteName,		// LPTSTR lpRemoteName
			ref int length		// LPDWORD lpnLength
			);

		/// <summary>
		/// ドライブ (X:) が割り当てられている UNC パスを返す。ローカル ドライブは ""
		/// </summary>
		/// <param name="drive"></param>
		/// <returns></returns>
		public static string GetUncPath(string drive)
		{
			StringBuilder remoteName = new StringBuilder(260);
			int length = remoteName.Capacity;
			if (NameResolver.WNetGetConnection(drive, remoteName, ref length) == 0)
			{
				return remoteName.ToString();
			}
			return "";
		}
	}
}
