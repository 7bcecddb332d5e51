/*
 * Holds the modality page: a list, a title, an edit form and an import form.
 */
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;

namespace Models.Areas.BackOffice
{
    public class VMModality
    {
        public VMEntityList Themes { get; set; }
        public VMTitle Title { get; set; }

        /// <summary>
        /// Creates every member up front, so none of them is null when the page renders.
        /// </summary>
        public VMModality()
        {
            Themes = new VMEntityList();
            Title = new VMTitle();
            ModalityImport = new EditorForDataImport();
            ModalityEdit = new EditorForModality();
        }
        
        /// <summary>
        /// Assigned in the constructor above, though declared after it.
        /// </summary>
        public EditorForModality ModalityEdit { get; set; }
        public EditorForDataImport ModalityImport { get; set; }

    }
}
