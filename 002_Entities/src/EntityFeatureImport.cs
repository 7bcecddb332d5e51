using kernel;
using kernel.Enums;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Shape of a feature switch read from an import file. ProjectId and Enabled are text and must
    /// be parsed before use.
    /// </summary>
    public class EntityFeatureImport
    {
        /// <summary>
        /// Identifiant du projet
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        /// Identifiant de la fonctionalité
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Fonctionalité active ou non
        /// </summary>
        public string Enabled { get; set; }

        /// <summary>
        /// Titre de la fonctionalité
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Description de la fonctionalité
        /// </summary>
        public string Description { get; set; }
    }
}
