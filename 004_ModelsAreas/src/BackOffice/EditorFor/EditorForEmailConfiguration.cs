/*
 * Holds the shared email settings form: a subject prefix, a VMCkeditor template and its
 * translations.
 */
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForEmailConfiguration
    {
       public VMTitle EmailTitle { get; set; }
        public VMTextBox SubjectPrefix { get; set; }
        public VMCkeditor Template { get; set; }
        public VMTranslation Translations { get; set; }
    }
}
