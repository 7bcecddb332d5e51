/*
 * Holds the criteria and paging for a feature query, by code within a project.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.FeatureBlock
{
    [DataContract]
    public class FeatureSearchDTO
    {
        [DataMember]
        public string Code { get; set; }

        /// <summary>
        /// ProjectId is a plain int, not a nullable one. An unset value is therefore sent as 0
        /// rather than left out as null.
        /// </summary>
        [DataMember]
        public int ProjectId { get; set; }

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


        public FeatureSearchDTO() {
            Match = new List<int>();
        }
    }
}
