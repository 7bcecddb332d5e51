using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// A member's answer to one question. Text answers use TextAnswer and scale answers use
    /// SelectedScal, which stays null otherwise.
    /// </summary>
    public class EntityQuestionResponse
    {
        /// <summary>
        /// Identifiant 
        /// </summary>
        [DataNames("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Identifiant de la réponse du membre du projet à l'évaluation
        /// </summary>
        [DataNames("EvaluationProjectMemberResponseId")]
        public int EvaluationProjectMemberResponseId { get; set; }

        /// <summary>
        /// Identifiant de la question
        /// </summary>
        [DataNames("QuestionId")]
        public int QuestionId { get; set; }

        /// <summary>
        /// Réponse texte
        /// </summary>
        [DataNames("TextAnswer")]
        public string TextAnswer { get; set; }

        /// <summary>
        /// Réponse échelle d'opinion
        /// </summary>
        [DataNames("SelectedScal")]
        public int? SelectedScal { get; set; }
    }
}
