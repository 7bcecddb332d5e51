/*
 * Records a project member's registration to an Event, with a status, its date and an attendance
 * value.
 */
using System;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Course.EventBlock
{
    public class EventRegistration : Entity<EventRegistration>
    {
        public virtual int? EventId { get; set; }
        public virtual Event Event { get; set; }
        public virtual int? ProjectMemberId { get; set; }
        public virtual ProjectMember ProjectMember { get; set; }
        public virtual string Status { get; set; }
        public virtual DateTime? StatusDate { get; set; }
        public virtual DateTime? CreationDate { get; set; }
        public virtual int? Attendance { get; set; }


        /// <summary>
        /// Only the event, the member and the creation date are required. Status, StatusDate and
        /// Attendance may stay null, and errors for all missing fields come back in one result.
        /// </summary>
        public ValidationResult Validate()
        {
            var ret = new ValidationResult();
            if (EventId == null) ret.AddError("EventId missing");
            if (ProjectMemberId == null) ret.AddError("ProjectMemberId missing");
            if (CreationDate == null) ret.AddError("CreationDate missing");
            return ret;
        }
    }
}
