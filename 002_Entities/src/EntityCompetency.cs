/*
 * Holds one competency of a project with its label, description, creation date and external id.
 * Type and Disabled are nullable, so a competency can lack either value instead of defaulting to 0
 * or false.
 */
using System;

namespace Entities
{
    public class EntityCompetency
    {
        #region Properties
        [DataNames("Competencies_id")]
        public int CompetenciesId { get; set; }

        [DataNames("label")]
        public string Label { get; set; }

        [DataNames("descr")]
        public string Descriptif { get; set; }

        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("project_id")]
        public int ProjectId { get; set; }

        [DataNames("ext_id")]
        public string ExtId { get; set; }

        [DataNames("Type")]
        public int? Type { get; set; }

        [DataNames("Disabled")]
        public bool? Disabled { get; set; }
        #endregion

        #region Constructor
        public EntityCompetency()
        {
        }
        #endregion
    }
}
