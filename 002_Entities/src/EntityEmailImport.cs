/*
 * Carries one email row for import as three strings: external id, title and informations.
 */
namespace Entities
{
    public class EntityEmailImport
    {
        #region properties
        public string ExternalId { get; set; }
        public string Title { get; set; }
        public string Informations { get; set; }
        #endregion

        #region Constructor
        #endregion
    }
}
