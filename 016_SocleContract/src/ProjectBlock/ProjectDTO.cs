/*
 * Full project contract: the short project fields plus the project's features. The constructor
 * starts the feature list empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Socle.Contract.FeatureBlock;

namespace Socle.Contract.ProjectBlock
{
    [DataContract]
    public class ProjectDTO : ShortProjectDTO
    {
        [DataMember]
        public List<FeatureDTO> Features { get; set; }

        public ProjectDTO() {
            Features = new List<FeatureDTO>();
        }
    }
}
