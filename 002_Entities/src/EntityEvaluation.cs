using System;
using System.Collections.Generic;
using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Questionnaire with its questions. FamilyId is null when it belongs to no family.
    /// </summary>
    public class EntityEvaluation
    {
        /// <summary>
        /// Identifiant 
        /// </summary>
        [DataNames("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Identifiant externe
        /// </summary>
        [DataNames("ExternalId")]
        public string ExternalId { get; set; }

        /// <summary>
        /// Titre de l'évaluation
        /// </summary>
        [DataNames("Title")]
        public string Title { get; set; }

        /// <summary>
        /// Description de l'évaluation
        /// </summary>
        [DataNames("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Identifiant de la famille
        /// </summary>
        [DataNames("FamilyId")]
        public int? FamilyId { get; set; }

        /// <summary>
        /// Date de création
        /// </summary>
        [DataNames("CreationDate")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Date de mise à jour
        /// </summary>
        [DataNames("UpdateDate")]
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// Not mapped from a row; it stays null until code attaches the questions.
        /// </summary>
        public IEnumerable<EntityQuestion> Questions{ get; set; }
    }
}
