/*
 * Describes a member's place in one project. It links ProjectId and MemberId and carries the
 * member's email, names and country next to them. ProjectMemberDTO extends it with the full member
 * and the manager links.
 */
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.ProjectBlock
{
    [DataContract]
    [KnownType(typeof(ProjectMemberDTO))]
    public class ShortProjectMemberDTO
    {
        [DataMember]
        public int? Id { get; set; }

        [DataMember]
        public int? ProjectId { get; set; }

        [DataMember]
        public int? MemberId { get; set; }

        [DataMember]
        public DateTime? CreationDate { get; set; }

        [DataMember]
        public DateTime? DisabledDate { get; set; }

        [DataMember]
        public bool? Disabled { get; set; }

        [DataMember]
        public bool? EmailNotification { get; set; }

        [DataMember]
        public bool? IsHidden { get; set; }

        [DataMember]
        public string ExternalId { get; set; }


        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string FullName { get; set; }

        /// <summary>
        /// This property has no DataMember attribute, so a DataContractSerializer neither writes
        /// nor reads it. It keeps a value only inside one process.
        /// </summary>
        public int? ProjectMemberId { get; set; }
    }
}
