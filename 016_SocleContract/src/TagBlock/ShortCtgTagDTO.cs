/*
 * Category tag that records its parent through AncestorId. CtgTagDTO adds its descendants.
 */
using System.Runtime.Serialization;

namespace Socle.Contract.TagBlock
{
    [DataContract]
    [KnownType(typeof(CtgTagDTO))]
    public class ShortCtgTagDTO : TagDTO
    {
        [DataMember]
        public int? AncestorId { get; set; }
    }
}
