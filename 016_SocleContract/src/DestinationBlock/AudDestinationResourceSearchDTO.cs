/*
 * Criteria for looking up AudDestination resources by destination, project member or resource,
 * plus paging (PageIndex, PageSize) and sorting (SortingPropertyName, Ascending). Every field is
 * nullable, so each one can be left unset.
 */
using System.Runtime.Serialization;

namespace Socle.Contract.DestinationBlock
{
    [DataContract]
    public class AudDestinationResourceSearchDTO
    {
        #region public attributes
        [DataMember]
        public int? AudDestinationId { get; set; }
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
