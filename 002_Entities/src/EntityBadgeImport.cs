/*
 * Carries one badge row for import, with every field, culture and external id included, kept as an
 * unparsed string; only the implicit constructor exists.
 */
namespace Entities
{
    public class EntityBadgeImport
    {
        #region properties
        public string ExternalId { get; set; }
        public string Culture { get; set; }
        public string Description { get; set; }
        public string Label { get; set; }
        public string ObjectType { get; set; }
        public string Verb { get; set; }
        #endregion

        #region Constructor
        #endregion
    }
}
