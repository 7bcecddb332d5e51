// Stand-in replacing Mono's unimplemented System.DirectoryServices.Protocols: a search request and its response as
// LDAPConnector reads them (entries, their DN, attribute names and values), filled from Novell.Directory.Ldap.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Novell.Directory.Ldap;

namespace System.DirectoryServices.Protocols
{
    public abstract class DirectoryRequest
    {
    }

    public class SearchRequest : DirectoryRequest
    {
        public SearchRequest(string distinguishedName, string ldapFilter, SearchScope searchScope, params string[] attributeList)
        {
            DistinguishedName = distinguishedName;
            Filter = ldapFilter;
            Scope = searchScope;
            if (attributeList != null)
                Attributes.AddRange(attributeList);
        }

        public string DistinguishedName { get; set; }
        public string Filter { get; set; }
        public SearchScope Scope { get; set; }
        /// <summary>
        /// The attributes to return; none named returns them all.
        /// </summary>
        public StringCollection Attributes { get; } = new StringCollection();
    }

    public abstract class DirectoryResponse
    {
    }

    public class SearchResponse : DirectoryResponse
    {
        internal SearchResponse()
        {
        }

        public SearchResultEntryCollection Entries { get; } = new SearchResultEntryCollection();
    }

    public class SearchResultEntryCollection : ReadOnlyCollectionBase
    {
        internal SearchResultEntryCollection()
        {
        }

        internal void Add(SearchResultEntry entry)
        {
            InnerList.Add(entry);
        }
    }

    public class SearchResultEntry
    {
        internal SearchResultEntry(LdapEntry entry)
        {
            DistinguishedName = entry.DN;
            foreach (LdapAttribute attribute in entry.getAttributeSet())
                Attributes.Add(new DirectoryAttribute(attribute));
        }

        public string DistinguishedName { get; }
        public SearchResultAttributeCollection Attributes { get; } = new SearchResultAttributeCollection();
    }

    /// <summary>
    /// Attributes by name; like the framework's, it keeps the names lower case.
    /// </summary>
    public class SearchResultAttributeCollection
    {
        private readonly Dictionary<string, DirectoryAttribute> _attributes = new Dictionary<string, DirectoryAttribute>();

        internal SearchResultAttributeCollection()
        {
        }

        /// <summary>
        /// An attribute name the entry lacks throws KeyNotFoundException in this stub, unlike the
        /// framework, which returns null.
        /// </summary>
        public DirectoryAttribute this[string attributeName] => _attributes[attributeName.ToLowerInvariant()];

        public ICollection AttributeNames => _attributes.Keys;

        internal void Add(DirectoryAttribute attribute)
        {
            _attributes.Add(attribute.Name.ToLowerInvariant(), attribute);
        }
    }

    public class DirectoryAttribute
    {
        private static readonly Text.UTF8Encoding StrictUtf8 = new Text.UTF8Encoding(false, true);

        private readonly LdapAttribute _attribute;

        internal DirectoryAttribute(LdapAttribute attribute)
        {
            _attribute = attribute;
        }

        public string Name => _attribute.Name;

        public int Count => _attribute.size();

        /// <summary>
        /// A value as LDAPConnector reads it: a string where its bytes are UTF-8, else the bytes.
        /// </summary>
        public object this[int index]
        {
            get
            {
                var value = (byte[])(Array)_attribute.ByteValueArray[index];
                try
                {
                    return StrictUtf8.GetString(value);
                }
                catch (ArgumentException)
                {
                    return value;
                }
            }
        }
    }
}
