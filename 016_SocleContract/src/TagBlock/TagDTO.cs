/*
 * Abstract base holding the fields every tag kind shares. For keyword and system tags, which add
 * nothing, only the concrete type sent on the wire tells them apart.
 */
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.TagBlock
{
    [DataContract]
    [KnownType(typeof(CtgTagDTO))]
    [KnownType(typeof(ShortCtgTagDTO))]
    [KnownType(typeof(KeywordTagDTO))]
    [KnownType(typeof(SysTagDTO))]
    public abstract class TagDTO
    {
        [DataMember]
        public int? Id { get; set; }

        [DataMember]
        public int? ProjectId { get; set; }

        [DataMember]
        public int? Weight { get; set; }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public DateTime? CreationDate { get; set; }

        [DataMember]
        public int? Sort { get; set; }

        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public string Illustration { get; set; }
    }
}
