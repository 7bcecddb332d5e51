using System;
using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// One row per evaluation invitation e-mail sent to a project member. EmailSentDateTime is not
    /// nullable, so a row whose EmailSent is false still carries a date, DateTime.MinValue unless
    /// it is set.
    /// </summary>
    public class EntityEvaluationEmails
    {
        /// <summary>
        /// Identifiant 
        /// </summary>
        [DataNames("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Identifiant de l'évaluation dans la ressource
        /// </summary>
        [DataNames("EvaluationInResourceId")]
        public int EvaluationInResourceId { get; set; }

        /// <summary>
        /// Identifiant du membre du projet
        /// </summary>
        [DataNames("ProjectMemberId")]
        public int ProjectMemberId { get; set; }

        /// <summary>
        /// Email envoyé
        /// </summary>
        [DataNames("EmailSent")]
        public bool EmailSent { get; set; }

        /// <summary>
        /// date-heure de la date de création
        /// </summary>
        [DataNames("CreationDateTime")]
        public DateTime CreationDateTime { get; set; }

        /// <summary>
        /// date-heure d'envoi de l'email 
        /// </summary>
        [DataNames("EmailSentDateTime")]
        public DateTime EmailSentDateTime { get; set; }
    }
}
