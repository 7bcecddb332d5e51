/*
 * Holds the criteria and paging for an event query, with the same shape as the article search
 * contract. Any nullable field left null stays unset rather than turning into zero.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.EventBlock
{
    [DataContract]
    public class EventSearchDTO
    {
        [DataMember]
        public int? ProjectId { get; set; }

        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public int? NotificationProjectMemberId { get; set; }

        [DataMember]
        public int? NotificationDestinationId { get; set; }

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
        /// null on the receiving side.
        /// </summary>
        public EventSearchDTO() {
            Match = new List<int>();
        }
    }
}
