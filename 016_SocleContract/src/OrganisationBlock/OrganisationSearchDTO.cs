/*
 * Filter for organisation searches: a target organisation with a flag for the ones below it,
 * project, external id, project member, root, label, resource, a list of ids in Match, a Disabled
 * filter, and paging and sort options.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Socle.Contract.OrganisationBlock
{
    [DataContract]
    public class OrganisationSearchDTO
    {
        #region public attributes
        [DataMember]
        public int? OrganisationId { get; set; }
        /// <summary>
        /// AllOrganisationBelow is a nullable bool, so it can be true, false or left unset.
        /// </summary>
        [DataMember]
        public bool? AllOrganisationBelow { get; set; }
        [DataMember]
        public int? ProjectId { get; set; }
        [DataMember]
        public string ExternalId { get; set; }
        [DataMember]
        public int? ProjectMemberId { get; set; }
        [DataMember]
        public int? RootId { get; set; }
        [DataMember]
        public string Label { get; set; }
        [DataMember]
        public int? ResourceId { get; set; }
        /// <summary>
        /// Match is the only multi-value criterion. The constructor starts it as an empty list so a
        /// newly built search never holds null.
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
        /// <summary>
        /// Disabled is nullable like the other filters, so a search can ask for disabled
        /// organisations, enabled ones, or leave the field unset.
        /// </summary>
        [DataMember]
        public bool? Disabled { get; set; }
        #endregion

        #region constructor
        public OrganisationSearchDTO()
        {
            this.Match = new List<int>();
        }
        #endregion
    }
}
