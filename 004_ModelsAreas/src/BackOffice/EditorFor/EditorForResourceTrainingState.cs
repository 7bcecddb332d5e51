/*
 * Gathers the inputs for editing one resource training record. It holds three integer ids that
 * start at 0, autocomplete objects for resource and member, and editors for status, score and
 * elapsed time.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForResourceTrainingState
    {
        public int ResourceTrainingId { get; set; }
        public int ProjectMemberId { get; set; }
        public int ResourceId { get; set; }
        public VMAutoComplete AutoCompleteResources { get; set; }
        public VMAutoComplete AutoCompleteMembers { get; set; }
        public VMDropDownList Status { get; set; }
        public VMTextBox Score { get; set; }
        public VMTextBox ElapsedTime { get; set; }
    }
}
