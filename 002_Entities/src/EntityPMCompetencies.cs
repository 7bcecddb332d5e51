/*
 * Links one project member to one competency with a level, a comment, a second member id in
 * RefPMId, and creation and change dates. No property carries a DataNames key.
 */
using System;

namespace Entities
{
    public class EntityPMCompetencies
    {
        #region Properties
        public int PMCompetenciesId { get; set; }
        public int PMId { get; set; }
        public int RefPMId { get; set; }
        public int CompetenciesId { get; set; }
        public string Level { get; set; }
        public string Comment { get; set; }
        public DateTime Cdate { get; set; }
        public DateTime Mdate { get; set; }
        #endregion

        #region Constructor
        public EntityPMCompetencies()
        {
        }
        #endregion
    }
}
