/*
 * Full SysDestination: ShortSysDestinationDTO plus its project members. The constructor starts
 * that list empty, so a newly built object never holds null.
 */
using Socle.Contract.ProjectBlock;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.DestinationBlock
{
    [DataContract]
    public class SysDestinationDTO : ShortSysDestinationDTO
    {
        #region public attributes
        [DataMember]
        public List<ShortProjectMemberDTO> ProjectMembers { get; set; }

        #endregion

        #region constructor
        public SysDestinationDTO()
        {
            this.ProjectMembers = new List<ShortProjectMemberDTO>();
        }
        #endregion
    }
}
