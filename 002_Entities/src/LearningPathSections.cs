/*
 * One section of a learning path: its dates, title, registration and capacity counts, location and
 * codes.
 */
using System;

namespace Entities
{
    public class LearningPathSections
    {
        [DataNames("Id")]
        public int Id { get; set; }
        /// <summary>
        /// BeginDate and EndDate may be null, while BeginDateSection and EndDateSection are not
        /// nullable and stay at DateTime.MinValue when not set.
        /// </summary>
        [DataNames("BeginDate")]
        public DateTime? BeginDate { get; set; }
        [DataNames("EndDate")]
        public DateTime? EndDate { get; set; }
        [DataNames("BeginDateSection")]
        public DateTime BeginDateSection { get; set; }
        [DataNames("title")]
        public string Title { get; set; }
        /// <summary>
        /// Registration and Capacity are separate plain ints, and nothing here compares them.
        /// </summary>
        [DataNames("Registration")]
        public int Registration { get; set; }
        [DataNames("Capacity")]
        public int Capacity { get; set; }
        [DataNames("Location")]
        public string Location { get; set; }
        [DataNames("PromoId")]
        public string PromoId { get; set; }
        [DataNames("Code")]
        public string Code { get; set; }
        [DataNames("EndDateSection")]
        public DateTime EndDateSection { get; set; }
        [DataNames("LearningPathCode")]
        public string LearningPathCode { get; set; }
    }
}
