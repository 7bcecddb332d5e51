/*
 * Bundles a role list, its title and an edit form.
 */
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using System.Web;

namespace Models.Areas.BackOffice
{
    public class VMRole
    {
        public VMEntityList Roles { get; set; }
        public VMTitle Title { get; set; }
        /// <summary>
        /// All three stay null until set, as none is created here.
        /// </summary>
        public EditorForRole RoleEdit { get; set; }
    }
}
