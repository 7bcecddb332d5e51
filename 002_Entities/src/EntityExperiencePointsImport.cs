/*
 * Carries one experience-point row for import; every field, Points included, is a string the
 * caller must parse.
 */
namespace Entities
{
    public class EntityExperiencePointsImport
    {
        #region properties
        public string ExternalId { get; set; }
        public string Culture { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public string ObjectType { get; set; }
        public string Verb { get; set; }
        public string Points { get; set; }
        #endregion

        #region Constructor
        #endregion
    }
}
