/*
 * Carries an upload control, a numeric media kind and a completion flag for media import.
 */
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForMediaImport
    {
        public VMFineUploader Uploader { get; set; }
        public int MediaKind { get; set; }
        public bool ActionOnComplete { get; set; }
    }

}
