namespace Entities
{
    /// <summary>
    /// A choice of a survey and its vote count.
    /// </summary>
    public class EntitySurveyChoice
    {
        [DataNames("choice_id")]
        public int ChoiceId { get; set; }

        [DataNames("survey_id")]
        public int SurveyId { get; set; }

        [DataNames("label")]
        public string Label { get; set; }

        [DataNames("sortorder")]
        public int SortOrder { get; set; }

        [DataNames("resultcount")]
        public int ResultCount { get; set; }
    }
}
