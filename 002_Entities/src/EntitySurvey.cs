/*
 * Holds one survey row. EntitySurveyChoice has its own resultcount for each choice, linked by the
 * same survey_id.
 */
using System;

namespace Entities
{
    /// <summary>
    /// A survey and its vote count.
    /// </summary>
    public class EntitySurvey
    {
        [DataNames("survey_id")]
        public int SurveyId { get; set; }

        [DataNames("project_id")]
        public int ProjectId { get; set; }

        [DataNames("resultcount")]
        public int ResultCount { get; set; }

        [DataNames("isclosed")]
        public bool IsClosed { get; set; }

        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// A DateTime rather than DateTime?, so it cannot be null even when IsClosed is false.
        /// </summary>
        [DataNames("closingdate")]
        public DateTime ClosingDate { get; set; }
    }
}
