/*
 * Adds no fields to DestinationDTO. Its KnownType lets a member typed ShortSysDestinationDTO carry
 * a SysDestinationDTO.
 */
using System.Runtime.Serialization;

namespace Socle.Contract.DestinationBlock
{
    [DataContract]
    [KnownType(typeof(SysDestinationDTO))]
    public class ShortSysDestinationDTO : DestinationDTO
    {
    }
}
