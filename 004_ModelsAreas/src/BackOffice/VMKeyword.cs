/*
 * Holds the keyword page: the keyword list, a title, an edit form and an import form.
 */
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;


namespace Models.Areas.BackOffice
{
    public class VMKeyword 
    {
        public VMEntityList Keywords { get; set; }
        public EditorForKeyword KeywordEdit { get; set; }
        public VMTitle Title { get; set; }
        public EditorForDataImport KeywordImport { get; set; }

        /// <summary>
        /// Creates the edit and import forms up front so the page can render them at once; Keywords
        /// and Title stay null until set.
        /// </summary>
        public VMKeyword()
        {
            KeywordImport = new EditorForDataImport();
            KeywordEdit = new EditorForKeyword();
        }
    }
}
