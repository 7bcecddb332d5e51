using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// One choice of a multiple-choice question, ordered by Order.
    /// </summary>
    public class EntityMultipleChoiceItem
    {
        /// <summary>
        /// Identifiant du choix
        /// </summary>
        [DataNames("Id")]
        public int Id { get; set; }
        
        /// <summary>
        /// Identifiant de la question à choix multiple
        /// </summary>
        [DataNames("QuestionMultipleId")]
        public int QuestionMultipleId { get; set; }
        
        /// <summary>
        /// Titre du choix
        /// </summary>
        [DataNames("Title")]
        public string Title { get; set; }
        
        /// <summary>
        /// Ordre
        /// </summary>
        [DataNames("Order")]
        public int Order { get; set; }

        /// <summary>
        /// Selectionné ou non
        /// </summary>
        public bool Selected { get; set; }
    }
}
