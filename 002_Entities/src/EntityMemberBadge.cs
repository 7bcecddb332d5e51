/*
 * Badge awarded to a member in a project, tagged with DataNames strings: ids for the record,
 * member, project, badge and badge scale, a value and creation and modification dates.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System;

namespace Entities
{
    public class EntityMemberBadge
    {
        [DataNames(new string[] { "MemberBadge_id" })]
        public int MemberBadgeId { get; set; }

        [DataNames(new string[] { "member_id" })]
        public int MemberId { get; set; }

        [DataNames(new string[] { "project_id" })]
        public int ProjectId { get; set; }

        [DataNames(new string[] { "badge_id" })]
        public int BadgeId { get; set; }

        [DataNames(new string[] { "Value" })]
        public int Value { get; set; }

        /// <summary>
        /// The tag "BadgeScale_Id" mixes cases, unlike the lower-case id tags above.
        /// </summary>
        [DataNames(new string[] { "BadgeScale_Id" })]
        public int BadgeScaleId { get; set; }

        /// <summary>
        /// Plain DateTime, so an unset value reads as DateTime.MinValue rather than null; Mdate
        /// works the same way.
        /// </summary>
        [DataNames(new string[] { "cdate" })]
        public DateTime Cdate { get; set; }

        [DataNames(new string[] { "mdate" })]
        public DateTime Mdate { get; set; }
    }
}
