/*
 * Links one resource to one organisation. It records the creation, opening, closing and desired
 * end dates, a label, and the assigner.
 */
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.OrganisationBlock
{
    [DataContract]
    public class OrganisationResourceDTO
    {
        #region public attributes
        [DataMember]
        public Nullable<int> ResourceId { get; set; }
        [DataMember]
        public Nullable<int> OrganisationId { get; set; }
        [DataMember]
        public Nullable<DateTime> CreationDate { get; set; }
        [DataMember]
        public Nullable<DateTime> ClosingDate { get; set; }
        [DataMember]
        public Nullable<DateTime> OpeningDate { get; set; }
        [DataMember]
        public Nullable<DateTime> DesiredEndDate { get; set; }
        [DataMember]
        public string Label { get; set; }
        [DataMember]
        public Nullable<int> AssignerId { get; set; }

        /// <summary>
        /// AssignerFullName has no [DataMember], unlike AssignerId, so DataContractSerializer sends
        /// only the id.
        /// </summary>
        public string AssignerFullName { get; set; }
        #endregion
    }
}
