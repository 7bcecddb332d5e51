/*
 * Filter for destination searches: single-value criteria for destination, project, external id,
 * project member, resource and author, a list of ids in Match, and paging and sort options.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.DestinationBlock
{
    [DataContract]
    public class DestinationSearchDTO
    {
        #region public attributes
        [DataMember]
        public Nullable<int> DestinationId { get; set; }
        [DataMember]
        public Nullable<int> ProjectId { get; set; }
        [DataMember]
        public string ExternalId { get; set; }
        [DataMember]
        public Nullable<int> ProjectMemberId { get; set; }
        [DataMember]
        public Nullable<int> ResourceId { get; set; }
        [DataMember]
        public Nullable<int> AuthorId { get; set; }
        /// <summary>
        /// Match is the only criterion here that holds several values. It is a list rather than a
        /// nullable field, so "no values" is an empty list.
        /// </summary>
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
        #endregion

        #region constructor
        /// <summary>
        /// Starts Match empty so a newly built search never has a null list. A deserialized one
        /// can, because DataContractSerializer does not run this constructor.
        /// </summary>
        public DestinationSearchDTO()
        {
            this.Match = new List<int>();
        }
        #endregion
    }
}
