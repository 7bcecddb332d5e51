/*
 * Records one project member's registration to one event. It holds a free-text status, the date
 * that status was set, the creation date and a nullable int Attendance; all ids and dates may be
 * null.
 */
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.EventBlock
{
    [DataContract]
    public class EventRegistrationDTO
    {
        #region Properties
        [DataMember]
        public Nullable<int> Id { get; set; }

        [DataMember]
        public Nullable<int> EventId { get; set; }

        [DataMember]
        public Nullable<int> ProjectMemberId { get; set; }

        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public Nullable<DateTime> StatusDate { get; set; }

        [DataMember]
        public Nullable<DateTime> CreationDate { get; set; }

        [DataMember]
        public Nullable<int> Attendance { get; set; }

        #endregion

    }
}
