using System;
using kernel;
using kernel.Enums;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Stored scheduled action of a plan. The send moment comes from a reference date shifted by
    /// CondDelta. That date is either the fixed CondRef, which is null when not set, or the value
    /// of the variable named by VarRef. DestinationKind and DestinationStatus are enums, so the
    /// database values must map to defined members. ParentSystemId is nullable, and the code treats
    /// it as the uniqueness key of the action.
    /// </summary>
    public class EntityEmpAction
    {
        #region [Properties]

        /// <summary>
        /// Identifiant de l'action
        /// </summary>
        [DataNames("action_id")]
        public int ActionId { get; set; }

        /// <summary>
        /// Identifiant de la planification
        /// </summary>
        [DataNames("plannificationId")]
        public int PlannificationId { get; set; }

        /// <summary>
        /// Période relative entre la date de la condition pivot et l'envoi de l'e-mail
        /// </summary>
        [DataNames("condDelta")]
        public int CondDelta { get; set; }

        /// <summary>
        /// Date de référence de déclenchement
        /// </summary>
        [DataNames("condRef")]
        public DateTime? CondRef { get; set; }

        /// <summary>
        /// Nom de la variable comportant la valeur de la date référence de déclenchement
        /// </summary>
        [DataNames("varRef")]
        public string VarRef { get; set; }

        /// <summary>
        /// Identifiant de la destination
        /// </summary>
        [DataNames("destinationId")]
        public string DestinationId { get; set; }

        /// <summary>
        /// Sujet de l'action
        /// </summary>
        [DataNames("subject")]
        public string Subject { get; set; }

        /// <summary>
        /// Corps de l'action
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
        /// Vrai si l’action est activé
        /// </summary>
        [DataNames("isActive")]
        public bool IsActive { get; set; }

        /// <summary>
        /// Id du projet
        /// </summary>
        [DataNames("projectId")]
        public int ProjectId { get; set; }

        /// <summary>
        /// Genre de la destination
        /// </summary>
        [DataNames("DestinationKind")]
        public AnimationPlanDestinationKind DestinationKind { get; set; }

        /// <summary>
        /// Statut des personnes concernées par l'action
        /// </summary>
        [DataNames("DestinationStatus")]
        public ResourceTrainingStatus DestinationStatus { get; set; }

        /// <summary>
        /// Identifiant externe
        /// </summary>
        [DataNames("ext_id")]
        public string ExtId { get; set; }

        /// <summary>
        /// Clé de l’action utilisée pour l'unicité
        /// </summary>
        [DataNames("ParentSystemId")]
        public int? ParentSystemId { get; set; }

        #endregion
    }

    /// <summary>
    /// Shape of an action read from an import file. Every field is a string, including IsActive,
    /// CondDelta, CondRef, DestinationKind and DestinationStatus. These must be parsed into bool,
    /// int, nullable date and enum values before an EntityEmpAction can be filled. Empty or
    /// unparseable text has no default here. DestinationExtra and Title have no matching property
    /// on the stored action.
    /// </summary>
    public class EntityActionImport
    {
        /// <summary>
        /// Identifiant externe de l'action
        /// </summary>
        public string ExternalId { get; set; }

        /// <summary>
        /// Langue de l'action
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Vrai ou faux, chaîne
        /// </summary>
        public string IsActive { get; set; }

        /// <summary>
        /// Nom de l'action
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Titre de l'action
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Description de l'action
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Sujet de l'e-mail de l'action d'envoi d'e-mail 
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Corps de l'e-mail de l'action d'envoi d'e-mail 
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Nom de la variable comportant la valeur de la date référence de déclenchement
        /// </summary>
        public string VarRef { get; set; }

        /// <summary>
        /// Date de référence de déclenchement
        /// </summary>
        public string CondRef { get; set; }

        /// <summary>
        /// Période relative entre la date de la condition pivot et l'envoi de l'e-mail
        /// </summary>
        public string CondDelta { get; set; }

        /// <summary>
        /// Type d'action
        /// </summary>
        public string DestinationKind { get; set; }

        /// <summary>
        /// Statut des personnes concernées par l'action
        /// </summary>
        public string DestinationStatus { get; set; }

        /// <summary>
        /// Destination de l'action
        /// </summary>
        public string Destination { get; set; }

        /// <summary>
        /// Information complémentaire sur la destination
        /// </summary>
        public string DestinationExtra { get; set; }
    }
}
