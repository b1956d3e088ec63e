/*
 * Stand-in for System.DirectoryServices as far as QuavoTec.SelfHost's CryptoLib searches LDAP with
 * it. Mono's build hands every value back as a string, so the byte[] of a userCertificate cannot be
 * read; this one searches through Mono's Novell.Directory.Ldap and hands values back as byte[], as
 * Windows does for binary attributes. Paths are "LDAP://host:port/base DN"; a user and password
 * make a simple bind, none an anonymous one. Only the members the callers use are here.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Novell.Directory.Ldap;

namespace System.DirectoryServices
{
    public enum AuthenticationTypes
    {
        None = 0
    }

    public class DirectoryEntry
    {
        internal readonly string Path;
        internal readonly string Username;
        internal readonly string Password;

        public DirectoryEntry(string path) : this(path, null, null)
        {
        }

        public DirectoryEntry(string path, string username, string password)
        {
            Path = path;
            Username = username;
            Password = password;
        }

        /// <summary>
        /// Stored but never read in this stub: the bind depends only on whether a user name was
        /// given, while the real class uses this value to choose how to bind.
        /// </summary>
        public AuthenticationTypes AuthenticationType { get; set; }
    }

    public class DirectorySearcher
    {
        readonly DirectoryEntry searchRoot;

        public DirectorySearcher(DirectoryEntry searchRoot)
        {
            this.searchRoot = searchRoot;
            PropertiesToLoad = new StringCollection();
        }

        public StringCollection PropertiesToLoad { get; private set; }

        /// <summary>
        /// Starts as null here, whereas the real searcher defaults to "(objectClass=*)".
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Ignored in this stub: the search is sent without paging, while the real searcher asks
        /// the server for pages of this size.
        /// </summary>
        public int PageSize { get; set; }

        public SearchResultCollection FindAll()
        {
            string path = searchRoot.Path.Substring("LDAP://".Length);
            int slash = path.IndexOf('/');
            string[] server = (slash < 0 ? path : path.Substring(0, slash)).Split(':');
            var connection = new LdapConnection();
            try
            {
                connection.Connect(server[0], server.Length > 1 ? int.Parse(server[1]) : LdapConnection.DEFAULT_PORT);
                if (searchRoot.Username != null)
                    connection.Bind(LdapConnection.Ldap_V3, searchRoot.Username, searchRoot.Password);
                LdapSearchResults found = connection.Search(slash < 0 ? "" : path.Substring(slash + 1), LdapConnection.SCOPE_SUB,
                    Filter, PropertiesToLoad.Count == 0 ? null : PropertiesToLoad.Cast<string>().ToArray(), false);
                var results = new List<SearchResult>();
                while (found.hasMore())
                {
                    var properties = new ResultPropertyCollection();
                    foreach (LdapAttribute attribute in found.next().getAttributeSet())
                        properties.Add(attribute.Name, attribute.ByteValueArray.Select(value => (object)(byte[])(Array)value).ToList());
                    results.Add(new SearchResult(properties));
                }
                return new SearchResultCollection(results);
            }
            finally
            {
                connection.Disconnect();
            }
        }
    }

    public class SearchResultCollection : IEnumerable
    {
        readonly List<SearchResult> results;

        internal SearchResultCollection(List<SearchResult> results)
        {
            this.results = results;
        }

        public IEnumerator GetEnumerator()
        {
            return results.GetEnumerator();
        }
    }

    public class SearchResult
    {
        internal SearchResult(ResultPropertyCollection properties)
        {
            Properties = properties;
        }

        public ResultPropertyCollection Properties { get; private set; }
    }

    public class ResultPropertyCollection
    {
        readonly Dictionary<string, ResultPropertyValueCollection> values = new Dictionary<string, ResultPropertyValueCollection>(StringComparer.OrdinalIgnoreCase);

        internal void Add(string name, List<object> propertyValues)
        {
            values[name] = new ResultPropertyValueCollection(propertyValues);
        }

        public bool Contains(string propertyName)
        {
            return values.ContainsKey(propertyName);
        }

        public ResultPropertyValueCollection this[string name]
        {
            get { return values[name]; }
        }
    }

    public class ResultPropertyValueCollection
    {
        readonly List<object> values;

        internal ResultPropertyValueCollection(List<object> values)
        {
            this.values = values;
        }

        public object this[int index]
        {
            get { return values[index]; }
        }
    }
}
