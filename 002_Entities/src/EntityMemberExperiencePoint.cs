/*
 * Per-member experience point total within a project and consumer, with creation and modification
 * dates, each tagged with a DataNames string.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System;

namespace Entities
{
    public class EntityMemberExperiencePoint
    {
        [DataNames(new string[] { "MemberExperiencePoint_id" })]
        public int MemberExperiencePointId { get; set; }

        [DataNames(new string[] { "member_id" })]
        public int MemberId { get; set; }

        [DataNames(new string[] { "project_id" })]
        public int ProjectId { get; set; }

        [DataNames(new string[] { "consumer_id" })]
        public int ConsumerId { get; set; }

        /// <summary>
        /// Stored as given; nothing here sums log entries into this total.
        /// </summary>
        [DataNames(new string[] { "PointsTotal" })]
        public int PointsTotal { get; set; }

        /// <summary>
        /// Plain DateTime: an unset value reads DateTime.MinValue, as for Mdate.
        /// </summary>
        [DataNames(new string[] { "cdate" })]
        public DateTime Cdate { get; set; }

        [DataNames(new string[] { "mdate" })]
        public DateTime Mdate { get; set; }
    }
}
