/*
 * Holds the themes page: the theme list, a title, an edit form and an import form.
 */
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice
{
    public class VMThemes
    {

        public  VMEntityList Themes  { get; set;}
        public VMTitle Title {get; set;}

        /// <summary>
        /// The base() call runs only the object constructor; the body creates every member so none
        /// is null.
        /// </summary>
        public VMThemes() : base()
        {
            Themes = new VMEntityList();
            Title = new VMTitle();
            ThemeImport = new EditorForDataImport();
            ThemeEdit = new EditorForTheme();
        }

        public EditorForTheme ThemeEdit{ get; set; }
        public EditorForDataImport ThemeImport { get; set; }
    }
}
