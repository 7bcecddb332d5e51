using System;
using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Record of one project member completing one evaluation attached to a resource.
    /// DurationInSecond is a whole number of seconds, so 90 means one and a half minutes.
    /// </summary>
    public class EntityEvaluationProjectMemberResponse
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
        /// Date de réponse
        /// </summary>
        [DataNames("ResponseDate")]
        public DateTime ResponseDate { get; set; }

        /// <summary>
        /// Durée en seconde
        /// </summary>
        [DataNames("DurationInSecond")]
        public int DurationInSecond { get; set; }
    }
}
