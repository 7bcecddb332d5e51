using System.Collections.Generic;
using System.Runtime.Serialization;
using Socle.Contract.MemberBlock;

namespace Socle.Contract.ProjectBlock
{
    /// <summary>
    /// Membership with its member and its manager links.
    /// </summary>
    [DataContract]
    public class ProjectMemberDTO : ShortProjectMemberDTO
    {
        /// <summary>
        /// Member, Managers and Managed carry DataMember, so a DataContractSerializer sends
        /// them.
        /// </summary>
        [DataMember]
        public ShortMemberDTO Member { get; set; }

        [DataMember]
        public List<ShortProjectMemberDTO> Managers { get; set; }

        [DataMember]
        public List<ShortProjectMemberDTO> Managed { get; set; }


        /// <summary>
        /// Fills the lists; deserialized instances get them from the sent data.
        /// </summary>
        public ProjectMemberDTO() {
            this.Managers = new List<ShortProjectMemberDTO>();
            this.Managed = new List<ShortProjectMemberDTO>();
        }
    }
}
