/*
 * Bundles a report list, its title and an edit form.
 */
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice
{
    public class VMReport
    {
        public VMEntityList Reports { get; set; }
        public VMTitle Title { get; set; }
        /// <summary>
        /// No import editor here, unlike the similar list models.
        /// </summary>
        public EditorForReport ReportEdit { get; set; }
    }
}
