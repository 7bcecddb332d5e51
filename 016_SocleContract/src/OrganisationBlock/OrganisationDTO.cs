/*
 * Full organisation: ShortOrganisationDTO plus its resources, its project members, and a
 * Descendants list of nested OrganisationDTO, so one object can hold a whole subtree. The
 * constructor starts all three lists empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.OrganisationBlock
{
    [DataContract]
    public class OrganisationDTO : ShortOrganisationDTO
    {
        #region public attributes
        [DataMember]
        public List<OrganisationResourceDTO> Resources { get; set; }
        [DataMember]
        public List<OrganisationProjectMemberDTO> ProjectMembers { get; set; }
        /// <summary>
        /// Each descendant can carry its own Descendants, so the serialized size grows with both
        /// the depth and the width of the tree.
        /// </summary>
        [DataMember]
        public List<OrganisationDTO> Descendants { get; set; }
        #endregion

        #region contructor
        public OrganisationDTO()
        {
            this.Descendants = new List<OrganisationDTO>();
            this.ProjectMembers = new List<OrganisationProjectMemberDTO>();
            this.Resources = new List<OrganisationResourceDTO>();
        }
        #endregion
    }
}
