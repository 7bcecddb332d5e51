/*
 * One quiz answer: its label, whether it is correct, the QuestionId it carries, and creation and
 * modification dates.
 */
using System;

namespace Entities
{
    public class EntityQuizAnswer
    {
        [DataNames("answer_id")]
        public int AnswerId { get; set; }
        [DataNames("question_id")]
        public int QuestionId { get; set; }
        [DataNames("label")]
        public string Label { get; set; }
        [DataNames("correct")]
        public bool Correct { get; set; }
        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }
        [DataNames("mdate")]
        public DateTime ModificationDate { get; set; }
    }
}
