/*
 * Pairs a resource id with an autocomplete for picking the project members to assign it to.
 */
using Models.Areas.Shared;

namespace Models.Areas.BackOffice
{
    public class VMAssignToProjectMember
    {
         public int ResourceId { get; set; }
         public VMAutoComplete AutoCompleteProjectMembers { get; set; }
    }
}
