/*
 * Filter for resource training searches by project member, resource, status, exclusion flag and
 * event. It also takes lists of ids and statuses in Match and MatchStatus, and paging and sort
 * options.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.ResourceTrainingBlock
{
    [DataContract]
    public class ResourceTrainingSearchDTO
    {
        #region public attributes
        [DataMember]
        public int? ProjectMemberId { get; set; }
        [DataMember]
        public int? ResourceId { get; set; }
        [DataMember]
        public string Status { get; set; }
        [DataMember]
        public bool? IsExcluded { get; set; }
        [DataMember]
        public int? EventId { get; set; }
        [DataMember]
        public List<int> Match { get; set; }
        /// <summary>
        /// MatchStatus holds several status strings, while Status holds one. The constructor starts
        /// both lists empty so a newly built search never holds null.
        /// </summary>
        [DataMember]
        public List<string> MatchStatus { get; set; }
        [DataMember]
        public int? PageIndex { get; set; }
        [DataMember]
        public int? PageSize { get; set; }
        [DataMember]
        public string SortingPropertyName { get; set; }
        [DataMember]
        public bool? Ascending { get; set; }

        /// <summary>
        /// RowLimit has no [DataMember], so DataContractSerializer does not send it and it stays
        /// unset on the receiving side.
        /// </summary>
        public int? RowLimit { get; set; }
        #endregion

        #region constructor
        public ResourceTrainingSearchDTO()
        {
            this.Match = new List<int>();
            this.MatchStatus = new List<string>();
        }
        #endregion
    }
}
