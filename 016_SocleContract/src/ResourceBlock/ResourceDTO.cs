/*
 * Full resource contract: it adds tags, descendant resources, destinations, competencies and a map
 * of extra properties to the short resource fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Socle.Contract.TagBlock;
using Socle.Contract.DestinationBlock;
using Socle.Contract.CompetencyBlock;
using System.Collections.Specialized;

namespace Socle.Contract.ResourceBlock
{
    [DataContract]
    public class ResourceDTO : ShortResourceDTO
    {
        [DataMember]
        public List<TagDTO> Tags { get; set; }

        /// <summary>
        /// Descendants holds ShortResourceDTO items. Through the KnownType on the base class, each
        /// nested entry can travel in short form or as a full ResourceDTO.
        /// </summary>
        [DataMember]
        public List<ShortResourceDTO> Descendants { get; set; }

        [DataMember]
        public List<DestinationDTO> Destinations { get; set; }

        [DataMember]
        public List<CompetencyDTO> Competencies { get; set; }

        [DataMember]
        public ListDictionary ExtProps { get; set; }

        /// <summary>
        /// All five collections start empty here. A deserialized instance skips this constructor,
        /// so it gets them only from the data and they can be null.
        /// </summary>
        public ResourceDTO() {
            this.Tags = new List<TagDTO>();
            this.Descendants = new List<ShortResourceDTO>();
            this.Destinations = new List<DestinationDTO>();
            this.Competencies = new List<CompetencyDTO>();
            this.ExtProps = new ListDictionary();
        }
    }
}
