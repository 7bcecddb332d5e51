/*
 * Holds one quiz row with its player switches. Unlike the SPOC items, it does not derive from
 * EntitySpocItem, so it carries its own title, author and dates.
 */
using System;

namespace Entities
{
    /// <summary>
    /// A quiz of a SPOC and its player settings (table SPOC_Quiz).
    /// </summary>
    public class EntitySpocQuiz
    {
        [DataNames("quiz_id")]
        public int QuizId { get; set; }

        [DataNames("project_id")]
        public int ProjectId { get; set; }

        /// <summary>
        /// spoc_id matches EntitySpoc.SpocId, and quiz_id is the value that EntitySpocBean.QuizId
        /// holds.
        /// </summary>
        [DataNames("spoc_id")]
        public int SpocId { get; set; }

        [DataNames("author_id")]
        public int AuthorId { get; set; }

        [DataNames("title")]
        public string Title { get; set; }

        [DataNames("description")]
        public string Description { get; set; }

        [DataNames("results")]
        public string Results { get; set; }

        /// <summary>
        /// This is the only nullable number in the class, so a NULL numberOfQuestions stays null
        /// rather than needing a value.
        /// </summary>
        [DataNames("numberOfQuestions")]
        public int? NumberOfQuestions { get; set; }

        /// <summary>
        /// Unlike its neighbours, this column name starts with a capital, and DataNames keeps it
        /// exactly as written.
        /// </summary>
        [DataNames("MinCompletionScore")]
        public int MinCompletionScore { get; set; }

        /// <summary>
        /// Each bool column from here on switches one quiz behaviour on or off.
        /// </summary>
        [DataNames("randomSortQuestions")]
        public bool RandomSortQuestions { get; set; }

        [DataNames("randomSortAnswers")]
        public bool RandomSortAnswers { get; set; }

        [DataNames("preventUnanswered")]
        public bool PreventUnanswered { get; set; }

        [DataNames("disableScore")]
        public bool DisableScore { get; set; }

        [DataNames("disableRanking")]
        public bool DisableRanking { get; set; }

        [DataNames("perQuestionResponseMessaging")]
        public bool PerQuestionResponseMessaging { get; set; }

        [DataNames("perQuestionResponseAnswers")]
        public bool PerQuestionResponseAnswers { get; set; }

        [DataNames("completionResponseMessaging")]
        public bool CompletionResponseMessaging { get; set; }

        [DataNames("displayQuestionCount")]
        public bool DisplayQuestionCount { get; set; }

        [DataNames("displayQuestionNumber")]
        public bool DisplayQuestionNumber { get; set; }

        /// <summary>
        /// Both dates are DateTime rather than DateTime?, so neither can be null.
        /// </summary>
        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("mdate")]
        public DateTime ModificationDate { get; set; }
    }
}
