/*
 * Full form of an AudDestination: ShortAudDestinationDTO plus its project members and its
 * resources.
 */
using Socle.Contract.ProjectBlock;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.DestinationBlock
{
    [DataContract]
    public class AudDestinationDTO : ShortAudDestinationDTO
    {
        #region public attributes
        [DataMember]
        public List<ShortProjectMemberDTO> ProjectMembers { get; set; }

        [DataMember]
        public List<AudDestinationResourceDTO> Resources { get; set; }
        #endregion

        #region constructor
        /// <summary>
        /// The constructor starts both lists empty, so a new object never holds null lists.
        /// DataContractSerializer does not call constructors when it deserializes, so a list
        /// missing from the payload can still arrive as null.
        /// </summary>
        public AudDestinationDTO()
        {
            this.ProjectMembers = new List<ShortProjectMemberDTO>();
            this.Resources = new List<AudDestinationResourceDTO>();
        }
        #endregion
    }
}
