/*
 * Links one resource to one AudDestination and records the creation, opening, closing and desired
 * end dates of that link. Every value is nullable, so a partly filled record can be sent.
 */
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.DestinationBlock
{
    [DataContract]
    public class AudDestinationResourceDTO
    {
        #region public attributes
        [DataMember]
        public Nullable<int> ResourceId { get; set; }
        [DataMember]
        public Nullable<int> AudDestinationId { get; set; }
        [DataMember]
        public Nullable<DateTime> CreationDate { get; set; }
        [DataMember]
        public Nullable<DateTime> ClosingDate { get; set; }
        [DataMember]
        public Nullable<DateTime> OpeningDate { get; set; }
        [DataMember]
        public Nullable<DateTime> DesiredEndDate { get; set; }

        // mapping with DestinationDTO
        public Nullable<int> AssignerId { get; set; }
        /// <summary>
        /// AssignerFullName and Title, like AssignerId, have no [DataMember].
        /// DataContractSerializer leaves them out, so they stay unset on the receiving side.
        /// </summary>
        public string AssignerFullName { get; set; }
        public string Title { get; set; }
        #endregion
    }
}
