/*
 * Ties one translation record, whose fields come from EntityTranslation, back to the competency it
 * translates through the Competency navigation property.
 */
using Socle.DomainModel.Translation.EntityTranslationBlock;

namespace Socle.DomainModel.Structure.CompetencyBlock
{
    public class CompetencyTranslation : EntityTranslation
    {
        #region Relationship properties

        public virtual Competency Competency { get; set; }

        #endregion Relationship properties

        public CompetencyTranslation() : base()
        {

        }
    }
}
