using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Group of extended property definitions for a project, shown in Order.
    /// </summary>
    public class EntityExtPropDefFamily
    {
        /// <summary>
        /// Identifiant de la famille
        /// </summary>
        [DataNames("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Identifiant du projet
        /// </summary>
        [DataNames("Project_id")]
        public int ProjectId { get; set; }

        /// <summary>
        /// Identifiant externe
        /// </summary>
        [DataNames("ExternalId")]
        public string ExtId { get; set; }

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
    }

    /// <summary>
    /// Shape of a family read from an import file. It is keyed by ExternalId with one entry per
    /// Culture, and Order is text that must parse to an int.
    /// </summary>
    public class EntityExtPropDefFamilyImport
    {
        /// <summary>
        /// Identifiant externe de la famille
        /// </summary>
        public string ExternalId { get; set; }

        /// <summary>
        /// Langue de la famille
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Titre de la famille
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Description de la famille
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Ordre d'affichage de la famille
        /// </summary>
        public string Order { get; set; }
    }
}
