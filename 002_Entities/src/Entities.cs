/*
 * Declares the list entity, its import shapes and the DataNames attribute that the entity classes
 * in this namespace put on their properties. EntityList holds list identity, the author's id and
 * names, title, description, an external id, creation date and age, two flags and a request text,
 * each tagged with one DataNames string. EntityListImport and EntityListImportMember are untagged,
 * string-only shapes keyed by external ids. DataNamesAttribute only stores a list of name strings
 * and has no logic of its own; the code that reads these tags is outside these files.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System;
using System.Collections.Generic;
using System.Linq;
using Entities;

namespace Entities
{
    public class EntityList
    {
        [DataNames(new string[] { "list_id" })]
        public int ListId { get; set; }

        [DataNames(new string[] { "project_id" })]
        public int ProjectId { get; set; }

        [DataNames(new string[] { "author_id" })]
        public int AuthorId { get; set; }

        [DataNames(new string[] { "fname" })]
        public string AuthorFName { get; set; }

        [DataNames(new string[] { "lname" })]
        public string AuthorLName { get; set; }

        [DataNames(new string[] { "title" })]
        public string Title { get; set; }

        [DataNames(new string[] { "descr" })]
        public string Description { get; set; }

        [DataNames(new string[] { "ext_id" })]
        public string ExtId { get; set; }

        [DataNames(new string[] { "cdate" })]
        public DateTime CreationDate { get; set; }

        [DataNames(new string[] { "" })]
        public int MemberCount { get; set; }

        [DataNames(new string[] { "creationage" })]
        public int CreationAge { get; set; }

        [DataNames(new string[] { "is_system" })]
        public bool IsSystem { get; set; }

        /// <summary>
        /// The tag "is_Dynamic" keeps its capital D, unlike the lower-case tags around it, so any
        /// name lookup against it must match that spelling.
        /// </summary>
        [DataNames(new string[] { "is_Dynamic" })]
        public bool IsDynamic { get; set; }

        [DataNames(new string[] { "sql_request" })]
        public string SqlRequest { get; set; }

    }
    public class EntityListImportMember
    {
        public string MemberExternalId { get; set; }
    }
    public class EntityListImport
    {
        public string ExternalId { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Limited to properties, so placing this attribute on a field or a class is a compile error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DataNamesAttribute : Attribute
    {
        /// <summary>
        /// Backing store for ValueNames, declared as a protected auto-property, so subclasses can
        /// read or replace the list.
        /// </summary>
        protected List<string> _valueNames { get; set; }

        public List<string> ValueNames
        {
            get
            {
                return _valueNames;
            }
            set
            {
                _valueNames = value;
            }
        }

        /// <summary>
        /// Starts with an empty list, so ValueNames is only null if a caller assigns null.
        /// </summary>
        public DataNamesAttribute()
        {
            _valueNames = new List<string>();
        }

        /// <summary>
        /// Callers pass a string array, which params takes as-is. ToList copies that array, so
        /// later changes to it do not reach the attribute. A null array makes ToList throw
        /// ArgumentNullException.
        /// </summary>
        public DataNamesAttribute(params string[] valueNames)
        {
            _valueNames = valueNames.ToList();
        }
    }
}
