using System;
using kernel;
using kernel.Enums;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Stored e-mail template holding a subject and body for a project. The template itself has no
    /// language field, and ExtId is the external identifier used by imports.
    /// </summary>
    public class EntityEmpTemplate
    {
        #region [Properties]

        /// <summary>
        /// Identifiant du modèle
        /// </summary>
        [DataNames("template_id")]
        public int TemplateId { get; set; }

        /// <summary>
        /// Identifiant de l'auteur
        /// </summary>
        [DataNames("authorId")]
        public int AuthorId { get; set; }

        /// <summary>
        /// Nom du modèle
        /// </summary>
        [DataNames("label")]
        public string Label { get; set; }

        /// <summary>
        /// Description du modèle
        /// </summary>
        [DataNames("descr")]
        public string Description { get; set; }

        /// <summary>
        /// Sujet du mail
        /// </summary>
        [DataNames("subject")]
        public string Subject { get; set; }

        /// <summary>
        /// Corps du mail
        /// </summary>
        [DataNames("body")]
        public string Body { get; set; }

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
        /// Identifiant du projet
        /// </summary>
        [DataNames("projectId")]
        public int ProjectId { get; set; }

        /// <summary>
        /// Identifiant externe
        /// </summary>
        [DataNames("ext_id")]
        public string ExtId { get; set; }
        #endregion
    }

    /// <summary>
    /// Shape of a template read from an import file. Unlike the stored template it carries a
    /// Culture, so one ExternalId can appear once per language. The subject and body are kept as
    /// raw text.
    /// </summary>
    public class EntityEmpTemplateImport
    {
        /// <summary>
        /// Identifiant externe du modèle de notification
        /// </summary>
        public string ExternalId { get; set; }

        /// <summary>
        /// Sujet du modèle de notification
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Corps du modèle de notification
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Langue du modèle de notification
        /// </summary>
        public string Culture { get; set; }
    }
}
