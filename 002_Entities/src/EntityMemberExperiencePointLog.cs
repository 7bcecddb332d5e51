/*
 * One experience point log row: which member, in which project and consumer, earned how many
 * points for a verb applied to an object, with optional tag and object labels and a date. Each
 * property carries a DataNames tag.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System;

namespace Entities
{
    public class EntityMemberExperiencePointLog
    {
        #region Public proprety
        [DataNames(new string[] { "MemberExperiencePointLog_id" })]
        public int MemberExperiencePointLogId { get; set; }

        [DataNames(new string[] { "project_id" })]
        public int ProjectId { get; set; }

        [DataNames(new string[] { "member_id" })]
        public int MemberId { get; set; }

        [DataNames(new string[] { "consumer_id" })]
        public int ConsumerId { get; set; }

        /// <summary>
        /// The tag "Object_type" starts with a capital letter, while "object_id" does not, so the
        /// two tags are spelled differently for a related pair.
        /// </summary>
        [DataNames(new string[] { "Object_type" })]
        public string ObjectType { get; set; }

        /// <summary>
        /// Plain int, so a row without an object reads 0, and TagId works the same way.
        /// </summary>
        [DataNames(new string[] { "object_id" })]
        public int ObjectId { get; set; }

        [DataNames(new string[] { "verb" })]
        public string Verb { get; set; }

        [DataNames(new string[] { "tag_id" })]
        public int TagId { get; set; }

        /// <summary>
        /// Points for this one row, separate from PointsTotal on EntityMemberExperiencePoint.
        /// </summary>
        [DataNames(new string[] { "points" })]
        public int Points { get; set; }

        [DataNames(new string[] { "tag_label" })]
        public string TagLabel { get; set; }

        [DataNames(new string[] { "object_label" })]
        public string ObjectLabel { get; set; }

        /// <summary>
        /// Tagged "CDate", with a different case from the "cdate" tags in other entities.
        /// </summary>
        [DataNames(new string[] { "CDate" })]
        public DateTime CDate { get; set; }
        #endregion
    }
}
