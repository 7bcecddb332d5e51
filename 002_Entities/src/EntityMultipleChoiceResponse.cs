using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// One chosen option inside a question response. A multi-select answer gives one row per chosen
    /// option.
    /// </summary>
    public class EntityMultipleChoiceResponse
    {
        /// <summary>
        /// Identifiant 
        /// </summary>
        [DataNames("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Identifiant de la réponse à la question
        /// </summary>
        [DataNames("Eva_Ques_Response_Id")]
        public int EvaluationQuestionResponseId { get; set; }

        /// <summary>
        /// Identifiant du choix
        /// </summary>
        [DataNames("ChoiceId")]
        public int ChoiceId { get; set; }
    }
}
