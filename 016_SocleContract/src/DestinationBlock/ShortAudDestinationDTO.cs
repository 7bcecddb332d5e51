/*
 * Summary AudDestination that adds assigner id and name to DestinationDTO. Neither field has
 * [DataMember], so DataContractSerializer does not send them. Its KnownType lets a
 * ShortAudDestinationDTO member carry the full AudDestinationDTO.
 */
using System.Runtime.Serialization;

namespace Socle.Contract.DestinationBlock
{
    [DataContract]
    [KnownType(typeof(AudDestinationDTO))]
    public class ShortAudDestinationDTO : DestinationDTO
    {
        #region public attributes
        public System.Nullable<int> AssignerId { get; set; }
        public string AssignerFullName { get; set; }
        #endregion
    }
}
