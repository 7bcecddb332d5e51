/*
 * Gathers the inputs for editing one scorm state record. It holds two integer ids that start at 0,
 * a member autocomplete, course and lesson lists, and editors for status, score and elapsed time.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForScormState
    {
        public int ScormStateId { get; set; }
        public int ProjectMemberId { get; set; }
        public VMDropDownList CoursesParm { get; set; }
        public VMAutoComplete AutoCompleteMembers { get; set; }
        public VMDropDownList Status { get; set; }
        public VMTextBox Score { get; set; }
        public VMTextBox ElapsedTime { get; set; }
        public VMDropDownList Lessons { get; set; }
    }
}
