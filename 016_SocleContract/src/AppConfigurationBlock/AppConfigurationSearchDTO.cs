/*
 * Holds the configuration search criteria plus optional paging and sorting, with nullable fields
 * for each option.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.AppConfigurationBlock
{
    [DataContract]
    public class AppConfigurationSearchDTO
    {
        [DataMember]
        public string Code { get; set; }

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
        /// ProjectId has no DataMember attribute, so DataContractSerializer neither sends nor reads
        /// it, and a received instance holds 0.
        /// </summary>
        public int ProjectId { get; set; }

        public AppConfigurationSearchDTO()
        {
            // DataContractSerializer skips constructors when it deserializes, so a received
            // instance may still have a null Match.
            Match = new List<int>();
        }
    }
}
