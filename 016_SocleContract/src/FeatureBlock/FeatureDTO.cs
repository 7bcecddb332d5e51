/*
 * Describes a feature switch in one project. ProjectId and Enabled are plain value types, so they
 * are always sent: 0 and false when nobody sets them.
 */
using System.Runtime.Serialization;

namespace Socle.Contract.FeatureBlock
{
    [DataContract]
    public class FeatureDTO
    {
        [DataMember]
        public int? Id { get; set; }

        [DataMember]
        public int ProjectId { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool Enabled { get; set; }
    }
}
