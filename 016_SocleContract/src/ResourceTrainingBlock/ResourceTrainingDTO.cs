/*
 * Full resource training: ShortResourceTrainingDTO plus the nested resource, project member,
 * assigner and event objects that the base class refers to only by id.
 */
using Socle.Contract.EventBlock;
using Socle.Contract.ProjectBlock;
using Socle.Contract.ResourceBlock;
using System.Runtime.Serialization;

namespace Socle.Contract.ResourceTrainingBlock
{
    [DataContract]
    public class ResourceTrainingDTO : ShortResourceTrainingDTO
    {
        #region public attributes
        [DataMember]
        public ShortResourceDTO Resource { get; set; }
        [DataMember]
        public ShortProjectMemberDTO ProjectMember { get; set; }
        [DataMember]
        public ShortProjectMemberDTO Assigner { get; set; }
        [DataMember]
        public ShortEventDTO Event { get; set; }
        #endregion
    }
}
