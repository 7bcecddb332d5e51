using System;
using kernel;
using kernel.Enums;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Stored e-mail notification plan, filled from the columns named in each DataNames attribute.
    /// ObjectId and ObjectType together say which object the plan is attached to. ExtId is the
    /// external identifier that import files carry. IsSystem is kept as stored here and is not
    /// derived from any other field.
    /// </summary>
    public class EntityEmpPlannification
    {
        #region [Properties]

        /// <summary>
        /// Identifiant de la planification
        /// </summary>
        [DataNames("plannification_id")]
        public int PlannificationId { get; set; }

        /// <summary>
        /// Identifiant de l'objet
        /// </summary>
        [DataNames("objectId")]
        public int ObjectId { get; set; }

        /// <summary>
        /// Type d'objet
        /// </summary>
        [DataNames("objectType")]
        public string ObjectType { get; set; }

        /// <summary>
        /// Date de création
        /// </summary>
        [DataNames("cDate")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Date de mise à jour
        /// </summary>
        [DataNames("uDate")]
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// Identifiant de l'auteur
        /// </summary>
        [DataNames("authorId")]
        public int AuthorId { get; set; }

        /// <summary>
        /// Nom du titre
        /// </summary>
        [DataNames("label")]
        public string Label { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        [DataNames("descr")]
        public string Description { get; set; }

        /// <summary>
        /// Identifiant du projet
        /// </summary>
        [DataNames("projectId")]
        public int ProjectId { get; set; }

        /// <summary>
        /// Systeme ou non
        /// </summary>
        [DataNames("isSystem")]
        public bool IsSystem { get; set; }

        /// <summary>
        /// Externe id
        /// </summary>
        [DataNames("ext_id")]
        public string ExtId { get; set; }

        #endregion
    }

    /// <summary>
    /// Shape of a plan read from an import file. Every field is text and there is no numeric id, so
    /// a plan coming from a file is known only by its ExternalId.
    /// </summary>
    public class EntityPlannificationImport
    {
        /// <summary>
        /// identifiant externe de la planification
        /// </summary>
        public string ExternalId { get; set; }

        /// <summary>
        /// Nom de la planification
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Description de la planification
        /// </summary>
        public string Description { get; set; }
    }
}
