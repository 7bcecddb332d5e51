using kernel;
using galrovex;
using System;

namespace Entities
{
    /// <summary>
    /// Group of evaluations, shown in Order.
    /// </summary>
    public class EntityEvaluationFamily
    {
        /// <summary>
        /// Identifiant de la famille
        /// </summary>
        [DataNames("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Identifiant externe
        /// </summary>
        [DataNames("ExternalId")]
        public string ExternalId { get; set; }

        /// <summary>
        /// Titre de la famille
        /// </summary>
        [DataNames("Title")]
        public string Title { get; set; }

        /// <summary>
        /// Description de la famille
        /// </summary>
        [DataNames("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Order d'affichage
        /// </summary>
        [DataNames("Order")]
        public int Order { get; set; }

        /// <summary>
        /// CreationDate and UpdateDate are not nullable, so a missing column leaves
        /// DateTime.MinValue.
        /// </summary>
        [DataNames("CreationDate")]
        public DateTime CreationDate { get; set; }

        [DataNames("UpdateDate")]
        public DateTime UpdateDate { get; set; }
    }

    /// <summary>
    /// Shape of an evaluation family read from an import file. Order is text that must parse to an
    /// int.
    /// </summary>
    public class EntityEvaluationFamilyImport
    {
        /// <summary>
        /// Identifiant externe de l'évaluationf famille
        /// </summary>
        public string ExternalId { get; set; }

        /// <summary>
        /// Titre de l'évaluationf famille
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Description de l'évaluationf famille
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Ordre d'affichage de l'évaluationf famille
        /// </summary>
        public string Order { get; set; }
    }
}
