/*
 * Holds one SPOC bean row. The title, illustration, author and dates come from EntitySpocItem, and
 * each property here names its column through DataNames.
 */
namespace Entities
{
    /// <summary>
    /// A bean (step) of a SPOC section (table SPOC_bean).
    /// </summary>
    public class EntitySpocBean : EntitySpocItem
    {
        [DataNames("bean_id")]
        public int BeanId { get; set; }

        /// <summary>
        /// Uses the same column name as EntitySpocSection.SectionId, which ties the bean to its
        /// section.
        /// </summary>
        [DataNames("section_id")]
        public int SectionId { get; set; }

        [DataNames("idea_id")]
        public int IdeaId { get; set; }

        /// <summary>
        /// Matches EntitySpocQuiz.QuizId. As a plain int it cannot hold NULL.
        /// </summary>
        [DataNames("quiz_id")]
        public int QuizId { get; set; }

        [DataNames("introduction")]
        public string Introduction { get; set; }

        [DataNames("position")]
        public int Position { get; set; }

        [DataNames("duration")]
        public int Duration { get; set; }

        [DataNames("custom_parameter")]
        public bool CustomParameter { get; set; }

        [DataNames("created_from_idea")]
        public bool CreatedFromIdea { get; set; }

        [DataNames("is_synchronous")]
        public bool IsSynchronous { get; set; }

        [DataNames("is_mission")]
        public bool IsMission { get; set; }

        [DataNames("display_community_link")]
        public bool DisplayCommunityLink { get; set; }

        /// <summary>
        /// This is the only PascalCase column name in the class, and DataNames keeps it exactly as
        /// written.
        /// </summary>
        [DataNames("ValidationNext")]
        public string ValidationNext { get; set; }
    }
}
