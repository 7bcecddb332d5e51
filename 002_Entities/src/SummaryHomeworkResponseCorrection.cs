/*
 * A correction row with an int Note, a text Appreciation, the ResponseId and ProjectMemberId it
 * carries, and creation and update times that are not nullable.
 */
using System;

namespace Entities
{
    public class SummaryHomeworkResponseCorrection
    {
        [DataNames("Id")]
        public int Id { get; set; }
        [DataNames("ProjectMemberId")]
        public int ProjectMemberId { get; set; }
        [DataNames("ResponseId")]
        public int ResponseId { get; set; }
        [DataNames("Note")]
        public int Note { get; set; }
        [DataNames("Appreciation")]
        public string Appreciation { get; set; }
        [DataNames("CreationDateTime")]
        public DateTime CreationDateTime { get; set; }
        [DataNames("UpdateDateTime")]
        public DateTime UpdateDateTime { get; set; }
    }
}
