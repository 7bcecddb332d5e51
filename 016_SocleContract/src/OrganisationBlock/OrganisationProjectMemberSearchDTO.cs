using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.OrganisationBlock
{
    /// <summary>
    /// Find ProjectMember for Organisation
    /// </summary>
    [DataContract]
    public class OrganisationProjectMemberSearchDTO
    {
        #region Properties
        /// <summary>
        /// Get or set the organisation identifier
        /// </summary>
        [DataMember]
        public int? OrganizationId { get; set; }

        /// <summary>
        /// ProjectMember Identifier
        /// </summary>
        [DataMember]
        public int? ProjectMemberId { get; set; }

        /// <summary>
        /// All OrganisationId
        /// </summary>
        [DataMember]
        public List<int> OrganizationIds { get; set; } = new List<int>();

        /// <summary>
        /// Nullable, so callers must choose how null is read alongside the single id and the id
        /// list.
        /// </summary>
        [DataMember]
        public bool? AllMemberBelow { get; set; }

        /// <summary>
        /// Null page values mean the caller asked for no paging.
        /// </summary>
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
