/*
 * Holds the competency search criteria plus optional paging and sorting, with nullable fields for
 * each option.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.CompetencyBlock
{
    [DataContract]
    public class CompetencySearchDTO
    {
        [DataMember]
        public int? ProjectId { get; set; }

        [DataMember]
        public List<int> Match { get; set; }

        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public int? PageIndex { get; set; }

        [DataMember]
        public int? PageSize { get; set; }

        [DataMember]
        public string SortingPropertyName { get; set; }

        [DataMember]
        public bool? Ascending { get; set; }

        public CompetencySearchDTO()
        {
            // DataContractSerializer skips constructors when it deserializes, so a received
            // instance may still have a null Match.
            Match = new List<int>();
        }
    }
}
