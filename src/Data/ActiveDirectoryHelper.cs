/*
 * Finds directory objects in two ways: LDAP searches run through AdSearcher, and WinNT provider
 * entries on a given computer. FindOne filters by samAccountName on a supplied context.
 * FindOneAtLdapRoot searches from an LDAP path built from a DistinguishedNameSource. Both pass
 * their attribute list through ApplyPropertiesToLoad, which checks that the list agrees with the
 * chosen load mode. GetDirectoryEntry resolves a local user or group by name or SID, or builds its
 * path directly.
 */
using System;
using System.Security.Principal;
using System.Data.SqlClient;
using System.DirectoryServices;

namespace App.Data
{
    public class ActiveDirectoryHelper : AdSearcher
    {

        public enum LookupKind
        {
            BySid = 0,
            Direct = 1,
            ByName = 2
        }

        /// <summary>
        /// The returned entry belongs to the caller, who must dispose it. Null is returned when a
        /// non-SID lookup targets a domain controller, or when no enumerated child matches.
        /// </summary>
        public static DirectoryEntry GetDirectoryEntry( LookupKind kind, ComputerInfo computer, AccountInfo account )
        {
            // String.StartsWith(S-1-5-21-)
            if ( kind != LookupKind.BySid )
            {
                if ( ShareHelper.IsDomainController( computer ) == true )
                {
                    return null;
                }

                // A value in S-1-5-21- SID form is always looked up by SID enumeration, whichever
                // kind was requested.
                if ( account.Value.StartsWith( "S-1-5-21-" ) == true )
                {
                    kind = LookupKind.BySid;
                }
            }


            if ( kind == LookupKind.ByName || kind == LookupKind.BySid )
            {
                using ( DirectoryEntry de = new DirectoryEntry( AdSearcher.GetWinNtRoot( computer ) ) )
                {
                    // Only Group and User children are enumerated, so no other object on the
                    // computer can match.
                    de.Children.SchemaFilter.Add( "Group" );
                    de.Children.SchemaFilter.Add( "User" );

                    foreach ( DirectoryEntry childDE in de.Children )
                    {
                        // 名前で検索する場合
                        if ( kind == LookupKind.ByName )
                        {
                            if ( string.Compare( childDE.Name, account.Value, true ) != 0 )
                            {
                                // Children that do not match are disposed during the loop. The
                                // match is returned undisposed, while the using block disposes the
                                // root.
                                childDE.Dispose();
                                continue;
                            }

                            return childDE;
                        }


                        if ( childDE.Properties["objectSid"].Count == 0 )
                        {
                            childDE.Dispose();
                            continue;
                        }

                        byte[] sid = (byte[])childDE.Properties["objectSid"][0];

                        // byte[]をSecurity.Principal.IdentityReferenceにセット
                        IdentityReference iref = NtAccountResolver.ToIdentityReference( sid );
                        // The binary objectSid is turned into its string SID form so it can be
                        // compared case-insensitively with account.Value.
                        if ( string.Compare( iref.ToString(), account.Value, true ) != 0 )
                        {
                            childDE.Dispose();
                            continue;
                        }

                        return childDE;

                    }
                }

                return null;
            }
            else
            {
                // Appends /account.Value to the computer's root path. The DirectoryEntry
                // constructor does not bind, so a missing account shows up only when the entry is
                // first used.
                return new DirectoryEntry( AdSearcher.GetWinNtRoot( computer ) + "/" + account.Value );
            }

        }


        public enum PropertiesToLoad
        {
            AllProperties = 0,

            NoProperties = 1,

            // Propertiesロード（ユーザー設定）
            UserDefined = 2
        }


        /// <summary>
        /// Returns whatever FindFirst yields for the samAccountName filter. The searcher is
        /// disposed when the method returns.
        /// </summary>
        public static SearchResult FindOne( DirectoryContext context, PropertiesToLoad load, AccountInfo account, string[] properties )
        {
            using ( AdSearcher searcher = new AdSearcher( context ) )
            {
                ApplyPropertiesToLoad( searcher, load, properties );

                searcher.SetSamAccountNameFilter( true, account );

                // 共通検索処理
                return searcher.FindFirst();
            }
        }


        // SearchResultでそのまま返す
        protected static SearchResult FindOneAtLdapRoot( PropertiesToLoad load, DistinguishedNameSource source, string[] properties )
        {
            DirectoryContext context = new DirectoryContext();
            // Unlike FindOne, no account filter is set here; the search runs against the LDAP path
            // built from source.Row.
            context.Tag = "LDAP://" + source.Row;

            using ( AdSearcher searcher = new AdSearcher( context ) )
            {
                ApplyPropertiesToLoad( searcher, load, properties );

                //検索実行
                return searcher.FindFirst();
            }

        }

        private static void ApplyPropertiesToLoad( AdSearcher searcher, PropertiesToLoad load, string[] properties )
        {
            // AllProperties and NoProperties require properties to be null, and UserDefined
            // requires it to be non-null. A mismatch throws before any search runs.
            switch ( load )
            {
                case PropertiesToLoad.AllProperties:

                    if ( properties != null )
                    {
                        throw new Exception( "Error; FindOne_AtLDAPRootDSESetPropertiesToLoad_Allなのに値が設定されています。" );
                    }

                    searcher.ClearPropertiesToLoad();
                    break;

                case PropertiesToLoad.UserDefined:
                    if ( properties == null )
                    {
                        throw new Exception( "Error; FindOne_AtLDAPRootDSESetLDAPPropertiesToLoad_UserDefineなのにNULLが設定されています。" );
                    }

                    //プロパティ設定
                    searcher.SetPropertiesToLoad( properties );
                    break;

                case PropertiesToLoad.NoProperties:
                    if ( properties != null )
                    {
                        throw new Exception( "Error; FindOne_AtLDAPRootDSESetLDAPPropertiesToLoad_NotUsedなのに値が設定されています。" );
                    }

                    //プロパティ設定
                    searcher.ResetPropertiesToLoad();

                    break;
            }


        }


    }
}
