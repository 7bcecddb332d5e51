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
        /// Member, Managers and Managed lack DataMember, so a DataContractSerializer does not send
        /// them.
        /// </summary>
        public ShortMemberDTO Member { get; set; }

        public List<ShortProjectMemberDTO> Managers { get; set; }

        public List<ShortProjectMemberDTO> Managed { get; set; }


        /// <summary>
        /// Fills lists that stay local; deserialized instances get them null.
        /// </summary>
        public ProjectMemberDTO() {
            this.Managers = new List<ShortProjectMemberDTO>();
            this.Managed = new List<ShortProjectMemberDTO>();
        }
    }
}
