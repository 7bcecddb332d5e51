/*
 * Carries one application configuration entry over WCF. The constructor with arguments fills the
 * project, code and value, and the parameterless one leaves every property null.
 */
using System.Runtime.Serialization;

namespace Socle.Contract.AppConfigurationBlock
{
    [DataContract]
    public class AppConfigurationDTO
    {
        [DataMember]
        public int? Id { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public int? ProjectId { get; set; }

        public AppConfigurationDTO()
        {
        }

        public AppConfigurationDTO(int projectId, string code, string value)
        {
            ProjectId = projectId;
            Code = code;
            Value = value;
            // Label starts as a copy of the code, so (5, "A", "B") gives Label "A". Id and
            // Description stay null.
            Label = code;
        }
    }
}
