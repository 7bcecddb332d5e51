/*
 * Bundles an email list, its title and the edit and import forms.
 */
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using System.Web;

namespace Models.Areas.BackOffice
{
    public class VMEmails
    {
        public VMEntityList Emails { get; set; }
        public VMTitle Title { get; set; }
        public EditorForEmail EmailEdit { get; set; }
        /// <summary>
        /// Created eagerly, while the list, title and edit form stay null until assigned.
        /// </summary>
        public EditorForDataImport EmailImport { get; set; } = new EditorForDataImport();
    }
}
