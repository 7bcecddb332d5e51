/*
 * Holds a title block and a role as a plain int.
 */
using Entities;
using Models.Areas.BackOffice;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForRole
    {
        public VMTitle Title { get; set; }
        public int role { get; set; }
    }
}
