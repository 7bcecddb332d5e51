/*
 * Holds the data carried by two forms: a cancellation request on a session and an absence
 * declaration. Both pair a VMCheckbox with a VMTextArea for an optional comment and identify the
 * member and session by integer ids.
 */
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForRequestCancellation
    {
        public int SessionId { get; set; }

        public VMCheckbox EnableComment { get; set; }
        public VMTextArea Comment { get; set; }

        public int ProjectMemberId { get; set; }
        public string StatusRequest { get; set; }
        public string RequestCancellationComment { get; set; }
        /// <summary>
        /// The caller is kept as a full EntityPMember entity rather than an id, so the form can
        /// show its details directly.
        /// </summary>
        public Entities.EntityPMember RequestCancellationCaller { get; set; } 
        public string RegistrationStatus { get; set; }
    }

    public class EditorForDeclareAbsence
    {
        public int ProjectMemberId { get; set; }

        public int SessionId { get; set; }

        public VMCheckbox EnableComment { get; set; }
        public VMTextArea Comment { get; set; }

        /// <summary>
        /// Absence is a plain bool rather than a VMCheckbox, so it binds straight to true or false.
        /// </summary>
        public bool Absence { get; set; }
        public int SectionId { get; set; }
    }
}
