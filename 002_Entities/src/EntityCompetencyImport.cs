/*
 * Carries one competency row for import; every field, Type included, is a string left for the
 * caller to parse.
 */
using System;

namespace Entities
{
    public class EntityCompetencyImport
    {
        #region properties
        public string ExternalId { get; set; }
        public string Culture { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        #endregion

        #region Constructor
        #endregion
    }
}
