/*
 * One quiz question row with its label, the QuizId and AuthorId it carries, messages for correct
 * and incorrect replies, two display flags, and creation and modification dates.
 */
using System;

namespace Entities
{
    public class EntityQuizQuestion
    {
        [DataNames("question_id")]
        public int QuestionId { get; set; }
        [DataNames("quiz_id")]
        public int QuizId { get; set; }
        [DataNames("author_id")]
        public int AuthorId { get; set; }
        [DataNames("label")]
        public string Label { get; set; }
        [DataNames("correct_message")]
        public string CorrectMessage { get; set; }
        [DataNames("incorrect_message")]
        public string IncorrectMessage { get; set; }
        /// <summary>
        /// SelectAny and ForceCheckBox are plain booleans, and nothing in this class links them.
        /// </summary>
        [DataNames("select_any")]
        public bool SelectAny { get; set; }
        [DataNames("force_checkbox")]
        public bool ForceCheckBox { get; set; }
        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }
        [DataNames("mdate")]
        public DateTime ModificationDate { get; set; }
    }
}
