/*
 * Holds the criteria and paging for a tag query, by project or external id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.TagBlock
{
    [DataContract]
    public class TagSearchDTO
    {
        [DataMember]
        public int? ProjectId { get; set; }

        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public List<int> Match { get; set; }

        [DataMember]
        public int? PageIndex { get; set; }

        [DataMember]
        public int? PageSize { get; set; }

        [DataMember]
        public string SortingPropertyName { get; set; }

        [DataMember]
        public bool? Ascending { get; set; }


        /// <summary>
        /// Instances read by a DataContractSerializer skip this constructor, so Match can still be
        /// null.
        /// </summary>
        public TagSearchDTO() {
            Match = new List<int>();
        }
    }
}
