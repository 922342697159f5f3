// Stand-in for Windows' System.DirectoryServices (ADSI), which mono cannot run this code with:
// only the types and members that src/Data calls. Paths go to an LDAP server through
// Novell.Directory.Ldap (Debian's mono ships it); stubs/ldap holds the slapd that plays the
// domain controller.
//  - LDAP://host[:port]/DN goes to that host. A server-less path (LDAP://RootDSE, LDAP://DN, or
//    no path, meaning the domain's defaultNamingContext) goes to the host:port that the
//    environment variable STANDIN_LDAP_SERVER names, 127.0.0.1:38900 when unset.
//  - WinNT:// paths (a computer's local accounts) are served from the same server, from the
//    entries under CN=WinNT: WinNT://WORKGROUP/PC/name is CN=name,CN=PC,CN=WORKGROUP,CN=WinNT,
//    and WinNT://host,Computer is the computer entry named as the host (this machine's name for
//    one of its own addresses).
//  - Values come back typed as Windows gives them, by the attribute's syntax in the server's
//    schema: Integer as int, Octet String (objectSid) as byte[], the rest as string.
//  - Every call opens its own connection, binding with the entry's user (a DN, or an account
//    name looked up by sAMAccountName) and password; LDAP errors come out as LdapException.
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Novell.Directory.Ldap;

namespace System.DirectoryServices
{
    public class DirectoryEntry : IDisposable
    {
        private const string WinNtPrefix = "WinNT://";
        private const string WinNtRoot = "CN=WinNT";
        private static readonly Hashtable schemas = new Hashtable();
        private static readonly Regex rdnStart = new Regex(@"(^|(?<!\\),)\s*([A-Za-z][\w-]*)=");

        private readonly string path;
        private readonly string rest;        // the path after its prefix
        private readonly string prefix;      // "LDAP://", "LDAP://server/" or "WinNT://"
        internal readonly string Server;
        internal readonly string Username;
        internal readonly string Password;
        private string dn;                   // resolved on first use
        private Hashtable values;            // attribute name -> typed values, read on first use

        public DirectoryEntry() : this("") { }

        public DirectoryEntry(string path) : this(path, null, null) { }

        public DirectoryEntry(string path, string username, string password)
        {
            this.path = path ?? "";
            Username = username;
            Password = password;
            Server = Environment.GetEnvironmentVariable("STANDIN_LDAP_SERVER") ?? "127.0.0.1:38900";
            prefix = "LDAP://";
            rest = this.path;
            if (rest.StartsWith(WinNtPrefix, StringComparison.OrdinalIgnoreCase))
            {
                prefix = WinNtPrefix;
                rest = rest.Substring(WinNtPrefix.Length);
            }
            else if (rest.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                rest = rest.Substring(prefix.Length);
                int slash = rest.IndexOf('/');
                string first = slash < 0 ? rest : rest.Substring(0, slash);
                if (first != "" && !first.Contains("=") && string.Compare(first, "RootDSE", true) != 0)
                {
                    Server = first;
                    prefix = prefix + first + "/";
                    rest = slash < 0 ? "" : rest.Substring(slash + 1);
                }
            }
        }

        internal DirectoryEntry(DirectoryEntry source, string dn, Hashtable values)
            : this(source.PathOf(dn), source.Username, source.Password)
        {
            this.dn = dn;
            this.values = values;
        }

        public string Path
        {
            get { return path; }
        }

        public string Name
        {
            get
            {
                string rdn = SplitDn(Resolve())[0];
                return IsWinNt ? rdn.Substring(rdn.IndexOf('=') + 1) : AdDn(rdn);
            }
        }

        public string SchemaClassName
        {
            get
            {
                ArrayList classes = Values["objectClass"] as ArrayList;
                string name = (string)classes[classes.Count - 1];
                // The WinNT provider's classes are User, Group, Computer.
                return IsWinNt ? char.ToUpper(name[0]) + name.Substring(1) : name;
            }
        }

        public DirectoryEntry Parent
        {
            get
            {
                string current = Resolve();
                return new DirectoryEntry(PathOf(current.Substring(SplitDn(current)[0].Length + 1)), Username, Password);
            }
        }

        public DirectoryEntries Children
        {
            get { return new DirectoryEntries(this); }
        }

        public PropertyCollection Properties
        {
            get { return new PropertyCollection(Values); }
        }

        /// <summary>Binds and reads the entry; throws when it cannot.</summary>
        public object NativeObject
        {
            get { return Values; }
        }

        public void Dispose()
        {
        }

        private bool IsWinNt
        {
            get { return prefix == WinNtPrefix; }
        }

        private Hashtable Values
        {
            get
            {
                if (values == null)
                {
                    values = Run(conn => Read(conn, conn.Read(Resolve(conn))));
                }
                return values;
            }
        }

        private string Resolve()
        {
            return dn ?? Run(conn => Resolve(conn));
        }

        /// <summary>The entry's DN on the server: the path's DN, the root DSE, the domain, or a WinNT account.</summary>
        internal string Resolve(LdapConnection conn)
        {
            if (dn != null)
            {
                return dn;
            }
            if (IsWinNt)
            {
                string[] parts = rest.Split(',')[0].Split('/');
                if (parts.Length == 1)
                {
                    return dn = FindComputer(conn, parts[0]);
                }
                dn = WinNtRoot;
                foreach (string part in parts)
                {
                    dn = "CN=" + part + "," + dn;
                }
                return dn;
            }
            if (rest == "")
            {
                return dn = conn.Read("").getAttribute("defaultNamingContext").StringValue;
            }
            return dn = string.Compare(rest, "RootDSE", true) == 0 ? "" : rest;
        }

        private static string FindComputer(LdapConnection conn, string host)
        {
            string name = host;
            IPAddress address;
            if (IPAddress.TryParse(host, out address))
            {
                bool local = IPAddress.IsLoopback(address) || Array.IndexOf(Dns.GetHostAddresses(Dns.GetHostName()), address) >= 0;
                name = local ? Environment.MachineName : Dns.GetHostEntry(address).HostName;
            }
            LdapSearchResults found = conn.Search(WinNtRoot, LdapConnection.SCOPE_SUB, "(&(objectClass=computer)(cn=" + name.Split('.')[0] + "))", new string[] { "1.1" }, false);
            if (!found.hasMore())
            {
                throw new LdapException("No computer " + name, LdapException.NO_SUCH_OBJECT, null);
            }
            return found.next().DN;
        }

        /// <summary>The ADSI path of an entry of this entry's server.</summary>
        internal string PathOf(string entryDn)
        {
            if (!IsWinNt)
            {
                return prefix + AdDn(entryDn);
            }
            string winNtPath = "";
            string[] rdns = SplitDn(entryDn);
            for (int i = rdns.Length - 2; i >= 0; i--)
            {
                winNtPath = winNtPath + (winNtPath == "" ? "" : "/") + rdns[i].Substring(rdns[i].IndexOf('=') + 1);
            }
            return WinNtPrefix + winNtPath;
        }

        internal T Run<T>(Func<LdapConnection, T> work)
        {
            LdapConnection conn = new LdapConnection();
            int colon = Server.LastIndexOf(':');
            conn.Connect(colon < 0 ? Server : Server.Substring(0, colon), colon < 0 ? 389 : int.Parse(Server.Substring(colon + 1)));
            try
            {
                if (!string.IsNullOrEmpty(Username))
                {
                    conn.Bind(LdapConnection.Ldap_V3, Username.Contains("=") ? Username : FindAccount(conn, Username), Password);
                }
                return work(conn);
            }
            finally
            {
                conn.Disconnect();
            }
        }

        /// <summary>The DN of DOMAIN\name, name or name@domain; the name itself when there is none.</summary>
        private static string FindAccount(LdapConnection conn, string account)
        {
            string name = account.Substring(account.LastIndexOf('\\') + 1).Split('@')[0];
            string domain = conn.Read("").getAttribute("defaultNamingContext").StringValue;
            LdapSearchResults found = conn.Search(domain, LdapConnection.SCOPE_SUB, "(sAMAccountName=" + name + ")", new string[] { "1.1" }, false);
            return found.hasMore() ? found.next().DN : account;
        }

        /// <summary>An entry's attributes typed by their syntax in the server's schema.</summary>
        internal Hashtable Read(LdapConnection conn, LdapEntry entry)
        {
            LdapSchema schema = (LdapSchema)schemas[Server];
            if (schema == null)
            {
                schemas[Server] = schema = conn.FetchSchema(conn.GetSchemaDN());
            }
            Hashtable read = CollectionsUtil.CreateCaseInsensitiveHashtable();
            foreach (LdapAttribute attribute in entry.getAttributeSet())
            {
                LdapAttributeSchema definition = schema.getAttributeSchema(attribute.Name);
                string syntax = definition == null ? "" : definition.SyntaxString;
                ArrayList list = new ArrayList();
                foreach (sbyte[] raw in attribute.ByteValueArray)
                {
                    byte[] bytes = new byte[raw.Length];
                    Buffer.BlockCopy(raw, 0, bytes, 0, raw.Length);
                    if (syntax == "1.3.6.1.4.1.1466.115.121.1.27")
                    {
                        list.Add(int.Parse(Encoding.UTF8.GetString(bytes)));
                    }
                    else if (syntax == "1.3.6.1.4.1.1466.115.121.1.40")
                    {
                        list.Add(bytes);
                    }
                    else
                    {
                        list.Add(Encoding.UTF8.GetString(bytes));
                    }
                }
                read[attribute.Name] = list;
            }
            return read;
        }

        private static string[] SplitDn(string entryDn)
        {
            return Regex.Split(entryDn, @"(?<!\\),");
        }

        /// <summary>A DN with its attribute names in capitals, as AD writes them (CN=..,OU=..,DC=..).</summary>
        private static string AdDn(string entryDn)
        {
            return rdnStart.Replace(entryDn, m => m.Groups[1].Value + m.Groups[2].Value.ToUpperInvariant() + "=");
        }
    }

    public class DirectoryEntries : IEnumerable
    {
        private readonly DirectoryEntry parent;
        private readonly StringCollection schemaFilter = new StringCollection();

        internal DirectoryEntries(DirectoryEntry parent)
        {
            this.parent = parent;
        }

        /// <summary>Class names (SchemaClassName) of the children to list; empty lists all.</summary>
        public StringCollection SchemaFilter
        {
            get { return schemaFilter; }
        }

        public IEnumerator GetEnumerator()
        {
            ArrayList children = parent.Run(conn =>
            {
                ArrayList list = new ArrayList();
                LdapSearchResults found = conn.Search(parent.Resolve(conn), LdapConnection.SCOPE_ONE, "(objectClass=*)", null, false);
                while (found.hasMore())
                {
                    LdapEntry entry = found.next();
                    DirectoryEntry child = new DirectoryEntry(parent, entry.DN, parent.Read(conn, entry));
                    if (schemaFilter.Count == 0 || ContainsIgnoreCase(schemaFilter, child.SchemaClassName))
                    {
                        list.Add(child);
                    }
                }
                return list;
            });
            return children.GetEnumerator();
        }

        private static bool ContainsIgnoreCase(StringCollection names, string name)
        {
            foreach (string candidate in names)
            {
                if (string.Compare(candidate, name, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class PropertyCollection
    {
        private readonly Hashtable values;

        internal PropertyCollection(Hashtable values)
        {
            this.values = values;
        }

        public PropertyValueCollection this[string propertyName]
        {
            get { return new PropertyValueCollection((ArrayList)values[propertyName]); }
        }
    }

    public class PropertyValueCollection : ReadOnlyCollectionBase
    {
        internal PropertyValueCollection(ICollection values)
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

        /// <summary>null for no value, the value for one, an object[] for more.</summary>
        public object Value
        {
            get { return Count == 0 ? null : Count == 1 ? InnerList[0] : InnerList.ToArray(); }
        }
    }
}
