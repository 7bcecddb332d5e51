/*
 * Link between a project member and a manager, with a creation date and a source string, each
 * tagged with a DataNames string.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System;

namespace Entities
{
    public class EntityPMemberManager
    {
        /// <summary>
        /// The tag "ManagerId" differs from the property name ProjectManagerId, so a lookup by
        /// property name will not find it.
        /// </summary>
        [DataNames(new string[] { "ManagerId" })]
        public int ProjectManagerId { get; set; }
        [DataNames(new string[] { "ProjectMemberId" })]
        public int ProjectMemberId { get; set; }
        [DataNames(new string[] { "cdate" })]
        public DateTime cdate { get; set; }
        [DataNames(new string[] { "Source" })]
        public string Source { get; set; }
    }
}
