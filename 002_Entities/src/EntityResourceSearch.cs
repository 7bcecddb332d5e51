/*
 * A bag of resource search filters, with a Signature string that joins every other property's
 * value, so two searches with the same filters give the same text.
 */
using System.Linq;
using System.Reflection;
using Entities;
using kernel.Enums;

namespace Entities
{
    public class EntityResourceSearch
    {
        public int MemberId { get; set; }
        public int ProjectId { get; set; }
        public int ProjectMemberId { get; set; }
        public string SortOrder { get; set; }
        public string Keywords { get; set; }
        public string Category { get; set; }
        public string SystemTag { get; set; }
        public string TagList { get; set; }
        public int AuthorId { get; set; }
        public string Status { get; set; }
        public bool Bookmarked { get; set; }
        public bool Highlighted { get; set; }
        public bool ExtendedProperties { get; set; }
        public string ExtendedPropertyKey { get; set; }
        public string ExtendedPropertyValue { get; set; }
        public string Language { get; set; }
        public string Sort { get; set; }
        public string ExtPropPublish { get; set; }
        public int? LearnProjectId { get; set; }
        public bool? AvailableInLearn { get; set; }
        public int RowCount { get; set; }
        public bool IgnoreUnpublished { get; set; }
        public bool ExtPropOr { get; set; }
        public bool UseLanguageFilter { get; set; }
        public bool UseLanguageFilterNullAllowed { get; set; }
        public int Organization { get; set; }
        public ProjectKind projectKind { get; set; }
        public SystemTagType? ModalityKind { get; set; }

        public string Signature
        {
            get
            {
                string result = string.Empty;
                // Reflection takes every public instance property except Signature, including
                // Competencies and TagType declared after it, so adding a property changes the
                // signature; GetProperties does not promise a fixed order.
                foreach (PropertyInfo property in GetType().GetProperties().Where(x => x.Name != "Signature"))
                {
                    // Null values add nothing, no separator is placed between values, and booleans
                    // add True or False.
                    result += property.GetValue(this, null)?.ToString();
                }

                return result;
            }
        }
        public string Competencies { get; set; }
        public int? TagType { get; set; }
    }
}
