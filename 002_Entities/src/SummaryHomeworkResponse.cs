/*
 * A member's text response to a homework resource, with a status of type
 * SummayHomeworkResponseStatus and a submit time that is null when not set.
 */
using System;
using kernel.Enums;

namespace Entities
{
    public class SummaryHomeworkResponse
    {
        [DataNames("Id")]
        public int Id { get; set; }
        [DataNames("ProjectMemberId")]
        public int ProjectMemberId { get; set; }
        [DataNames("ResourceId")]
        public int ResourceId { get; set; }
        [DataNames("ResponseText")]
        public string ResponseText { get; set; }
        [DataNames("Status")]
        public SummayHomeworkResponseStatus Status { get; set; }
        [DataNames("SubmitDateTime")]
        public DateTime? SubmitDateTime { get; set; }
    }
}
