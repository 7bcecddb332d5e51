/*
 * Criteria for looking up organisation resources by organisation, project member or resource, plus
 * paging (PageIndex, PageSize) and sorting (SortingPropertyName, Ascending). Each field is
 * nullable and can be left unset.
 */
using System.Runtime.Serialization;

namespace Socle.Contract.OrganisationBlock
{
    [DataContract]
    public class OrganisationResourceSearchDTO
    {
        #region public attributes
        [DataMember]
        public int? OrganisationId { get; set; }
        [DataMember]
        public int? ProjectMemberId { get; set; }
        [DataMember]
        public int? ResourceId { get; set; }
        [DataMember]
        public int? PageIndex { get; set; }
        [DataMember]
        public int? PageSize { get; set; }
        [DataMember]
        public string SortingPropertyName { get; set; }
        [DataMember]
        public bool? Ascending { get; set; }
        #endregion
    }
}
