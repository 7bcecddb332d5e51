using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Link of an evaluation to the thing it is attached to. IdeaId, MessageId and ProjectMemberId
    /// are each nullable, and DelayDay is an optional delay in days.
    /// </summary>
    public class EntityEvaluationInResource
    {
        /// <summary>
        /// Identifiant 
        /// </summary>
        [DataNames("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Identifiant de l'évaluation
        /// </summary>
        [DataNames("EvaluationId")]
        public int EvaluationId { get; set; }

        /// <summary>
        /// Identifiant de la capsule
        /// </summary>
        [DataNames("IdeaId")]
        public int? IdeaId { get; set; }
        
        /// <summary>
        /// Identifiant du message
        /// </summary>
        [DataNames("MessageId")]
        public int? MessageId { get; set; }

        /// <summary>
        /// Identifiant d'un membre du projet
        /// </summary>
        [DataNames("ProjectMemberId")]
        public int? ProjectMemberId { get; set; }

        /// <summary>
        /// Délai en jours
        /// </summary>
        [DataNames("DelayDay")]
        public int? DelayDay { get; set; }
    }
}
