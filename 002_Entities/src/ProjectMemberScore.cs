/*
 * Holds one member's average score and the date of that score, each property tagged with its own
 * DataNames name.
 */
using System;

namespace Entities
{
    public class ProjectMemberScore
    {
        [DataNames("pm_id")]
        public int ProjectMemberId { get; set; }
        [DataNames("MoyenneScore")]
        public int AverageScore { get; set; }
        [DataNames("DateScore")]
        public DateTime DateScore { get; set; }
    }
}
