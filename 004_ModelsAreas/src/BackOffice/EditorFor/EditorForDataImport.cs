/*
 * Pairs an uploader object with a template link string for data import.
 */
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForDataImport
    {
        public VMFineUploader Uploader { get; set; }
        public string TemplateLink { get; set; }
    }
}
