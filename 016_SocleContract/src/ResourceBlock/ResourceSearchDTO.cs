/*
 * Holds the criteria and paging for a resource query, by project or external id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.ResourceBlock
{
    [DataContract]
    public class ResourceSearchDTO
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
        public ResourceSearchDTO() {
            Match = new List<int>();
        }
    }
}
