/*
 * Builds a DirectoryAccount for one account from one of three sources: an LDAP search rooted at a
 * distinguished name, a samAccountName search, or a WinNT entry on the computer named by the
 * resolved domain. NameFormat chooses, through GetRequestProperties, which attribute list the
 * directory searches load. GetNTAccountPropertyByNTAccount first lets NtAccountResolver classify
 * the query and then branches on its status. Statuses that need no lookup are filled from the
 * resolver itself. Both public methods log exceptions to ErrorLogger instead of throwing them.
 */
using System;
using System.Security.Principal;
using System.Data.SqlClient;
using System.DirectoryServices;

namespace App.Data
{
    public partial class AccountResolver : ActiveDirectoryHelper
    {

        // Description, member, memberOfがついてないもの
        private static readonly string[] BasicProperties = { "samaccountname",
                                                 "name",
                                                 "samaccounttype",
                                                 "groupType",
                                                 "objectsid" };

        // Descriptionがついているもの
        private static readonly string[] DescriptionProperties = { "samaccountname",
                                                 "name",
                                                 "samaccounttype",
                                                 "groupType",
                                                 "objectsid",
                                                 "Description" };

        // Description, member, memberOfがついているもの
        private static readonly string[] MemberProperties = { "samaccountname",
                                                 "name",
                                                 "samaccounttype",
                                                 "groupType",
                                                 "objectsid",
                                                 "Description",
                                                 "memberof",
                                                 "member" };

        /// <summary>
        /// Short loads the five basic attributes, Default adds Description, and Full also adds
        /// memberof and member.
        /// </summary>
        public enum NameFormat
        {
            Default = 0,
            Short = 1,
            Full = 2
        }

        // 書式から検索するプロパティ属性を選ぶ
        private static string[] GetRequestProperties( NameFormat format )
        {
            // Short and Full get their own lists; any other value, including an undefined cast,
            // falls back to the Description list.
            switch ( format )
            {
                case NameFormat.Short:
                    return BasicProperties;

                case NameFormat.Full:
                    return MemberProperties;

                default:
                    return DescriptionProperties;
            }
        }

        // CNのみの情報を取得する
        public static DirectoryAccount GetNTAccountPropertyByCN( NameFormat format, DistinguishedNameSource source )
        {
            // The result is null only when the search throws. When nothing matches, the empty
            // DirectoryAccount created below is returned. Otherwise the account is filled from the
            // first hit.
            DirectoryAccount pr = null;

            try
            {
                pr = new DirectoryAccount();

                //検索するプロパティ属性を指定
                string[] reqProperties = GetRequestProperties( format );

                //検索実行
                SearchResult sr = FindOneAtLdapRoot( PropertiesToLoad.UserDefined, source, reqProperties );

                // 検索結果があれば取得
                if ( sr != null )
                {
                    pr = new DirectoryAccount();
                    pr.SetFromSearch( sr );
                    sr = null;
                }

            }
            catch ( Exception exc )
            {
                string em = "Error=検索できませんでした。(GetNTAccountPropertyByCN)";
                ErrorLogger.WriteErrorLog( em, exc );
                // 検索できなかった場合は空のアカウントを返さない
                pr = null;
            }

            return pr;
        }

        // NTアカウントのみの情報を取得する
        public static DirectoryAccount GetNTAccountPropertyByNTAccount( NameFormat format, AccountQuery query, LookupOptions options )
        {
            // Stays null when no case below matches the status, and when an exception is caught
            // before an account is assigned; the exception is logged, not rethrown.
            DirectoryAccount np = null;

            try
            {
                // The resolver's Status decides the path: a directory search, a local WinNT
                // lookup, or a record built only from what the resolver holds.
                NtAccountResolver resolver = new NtAccountResolver( query, options );

                switch ( resolver.Status )
                {
                    case LookupStatus.AppUserID:
                    case LookupStatus.AppUserName:
                        {
                            SearchResult sr = null;

                            string[] reqProperties = GetRequestProperties( format );
                            // Searches by samAccountName with the default connection info, loading
                            // the attribute list chosen by format.
                            sr = FindOne( AdSearcher.GetConnectionInfo(), PropertiesToLoad.UserDefined, resolver.AccountName, reqProperties );

                            if ( sr != null )
                            {
                                np = new DirectoryAccount();
                                np.SetFromSearch( sr );
                                sr = null;
                            }

                            break;
                        }

                    case LookupStatus.LocalUser:
                    case LookupStatus.LocalGroup:
                        {
                            // format plays no part on this path; the whole WinNT entry is read
                            // through SetFromEntry.
                            ComputerInfo computer = new ComputerInfo();
                            // The resolved domain text becomes the computer key. With
                            // LookupKind.Direct the entry is bound by name, unless the account
                            // value is in S-1-5-21- SID form. Null comes back when that computer
                            // is a domain controller.
                            computer.Key = resolver.Domain.Text;

                            DirectoryEntry de = GetDirectoryEntry( LookupKind.Direct, computer, resolver.AccountName );

                            if ( de != null )
                            {
                                np = new DirectoryAccount();
                                np.SetFromEntry( de, resolver.Domain );
                            }
                            break;
                        }

                    // 最低限のProperty情報を取得しておく
                    case LookupStatus.Unknown:
                    // None of these statuses makes a directory call; SetRecord fills the account
                    // from the resolver's own data.
                    case LookupStatus.Empty:
                    case LookupStatus.Invalid:
                    case LookupStatus.WellKnown:
                    case LookupStatus.BuiltIn:

                        np = new DirectoryAccount();
                        np.SetRecord( resolver );
                        break;

                }


            }
            catch ( Exception exc )
            {

                string em = "Error=検索できませんでした。(GetNTAccountPropertyByNTAccount)";
                ErrorLogger.WriteErrorLog( em, exc );
            }

            return np;
        }


    }
}
