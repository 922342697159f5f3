// Stand-in for Windows' System.DirectoryServices searching (see DirectoryEntry.cs): a search
// runs on the search root's server, from its DN, through Novell.Directory.Ldap.
using System.Collections;
using System.Collections.Specialized;
using Novell.Directory.Ldap;

namespace System.DirectoryServices
{
    public enum SearchScope
    {
        Base = 0,
        OneLevel = 1,
        Subtree = 2
    }

    public class DirectorySearcher : IDisposable
    {
        private readonly DirectoryEntry searchRoot;
        private readonly StringCollection propertiesToLoad = new StringCollection();

        public DirectorySearcher(DirectoryEntry searchRoot)
        {
            this.searchRoot = searchRoot;
            Filter = "(objectClass=*)";
            SearchScope = SearchScope.Subtree;
        }

        public string Filter { get; set; }

        public SearchScope SearchScope { get; set; }

        /// <summary>Empty loads every attribute; names that are all empty load none but adspath.</summary>
        public StringCollection PropertiesToLoad
        {
            get { return propertiesToLoad; }
        }

        /// <summary>The most results a search returns; 0 for no limit.</summary>
        public int SizeLimit { get; set; }

        // Kept as set, with no effect: the stand-in's slapd has no size limit of its own, so one
        // search returns what a paged one would, and the results are always complete and held.
        public int PageSize { get; set; }

        /// <summary>
        /// Only stored; this stub never reads it, so FindAll always runs the whole search before
        /// returning, whereas in .NET true makes the search asynchronous.
        /// </summary>
        public bool Asynchronous { get; set; }

        /// <summary>
        /// Starts false and is never read in this stub, while .NET defaults it to true; results
        /// here are gathered into a list either way.
        /// </summary>
        public bool CacheResults { get; set; }

        public SearchResult FindOne()
        {
            SearchResultCollection results = Find(1);
            return results.Count == 0 ? null : results[0];
        }

        public SearchResultCollection FindAll()
        {
            return Find(SizeLimit);
        }

        public void Dispose()
        {
        }

        private SearchResultCollection Find(int sizeLimit)
        {
            ArrayList names = new ArrayList();
            foreach (string name in propertiesToLoad)
            {
                if (name != "")
                {
                    names.Add(name);
                }
            }
            string[] attributes = propertiesToLoad.Count == 0 ? null : names.Count == 0 ? new string[] { "1.1" } : (string[])names.ToArray(typeof(string));

            return searchRoot.Run(conn =>
            {
                LdapSearchConstraints constraints = conn.SearchConstraints;
                constraints.MaxResults = sizeLimit;
                LdapSearchResults found = conn.Search(searchRoot.Resolve(conn), (int)SearchScope, Filter, attributes, false, constraints);
                SearchResultCollection results = new SearchResultCollection();
                try
                {
                    while (found.hasMore())
                    {
                        LdapEntry entry = found.next();
                        string path = searchRoot.PathOf(entry.DN);
                        Hashtable values = searchRoot.Read(conn, entry);
                        values["adspath"] = new ArrayList(new object[] { path });
                        results.Add(new SearchResult(path, values));
                    }
                }
                catch (LdapException ex) when (ex.ResultCode == LdapException.SIZE_LIMIT_EXCEEDED)
                {
                    // Windows returns the results up to the limit without an error.
                }
                return results;
            });
        }
    }

    public class SearchResult
    {
        private readonly string path;
        private readonly ResultPropertyCollection properties;

        internal SearchResult(string path, Hashtable values)
        {
            this.path = path;
            properties = new ResultPropertyCollection(values);
        }

        public string Path
        {
            get { return path; }
        }

        public ResultPropertyCollection Properties
        {
            get { return properties; }
        }
    }

    public class SearchResultCollection : ReadOnlyCollectionBase, IDisposable
    {
        internal void Add(SearchResult result)
        {
            InnerList.Add(result);
        }

        public SearchResult this[int index]
        {
            get { return (SearchResult)InnerList[index]; }
        }

        public void Dispose()
        {
        }
    }

    public class ResultPropertyCollection
    {
        private readonly Hashtable values;

        internal ResultPropertyCollection(Hashtable values)
        {
            this.values = values;
        }

        public ResultPropertyValueCollection this[string name]
        {
            get { return new ResultPropertyValueCollection((ArrayList)values[name]); }
        }
    }

    public class ResultPropertyValueCollection : ReadOnlyCollectionBase
    {
        internal ResultPropertyValueCollection(ICollection values)
        {
            if (values != null)
            {
                InnerList.AddRange(values);
            }
        }

        public object this[int index]
        {
            get { return InnerList[index]; }
        }
    }
}
