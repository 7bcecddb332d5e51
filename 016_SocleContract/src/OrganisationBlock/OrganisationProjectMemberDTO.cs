/*
 * Links one project member to one organisation under its own Id, with a Role stored as a nullable
 * int.
 */
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.OrganisationBlock
{
    [DataContract]
    public class OrganisationProjectMemberDTO
    {
        #region public attributes
        [DataMember]
        public Nullable<int> Id { get; set; }
        [DataMember]
        public Nullable<int> ProjectMemberId { get; set; }
        [DataMember]
        public Nullable<int> OrganisationId { get; set; }
        [DataMember]
        public Nullable<int> Role { get; set; }
        #endregion
    }
}
