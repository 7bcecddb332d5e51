/*
 * Configures a file uploader: media kind, target kind, id and type, existing documents, callback,
 * allowed extensions and element id. Upload defaults to allowed, with default endpoint paths for
 * adding and removing temporary attachments. Documents stays null until set.
 */
using kernel.Enums;
using System.Collections.Generic;
using Entities;
namespace Models.Areas.Shared
{
    public class VMFineUploader
    {
        public MediaKind Kind { get; set; }
        public UploadTargetKind TargetKind { get; set; }
        public int TargetId { get; set; }
        public string TargetType { get; set; }
        public List<EntityDocument> Documents { get; set; }
        public string CallBack { get; set; }
        public bool CanUpload { get; set; } = true;
        public string EndPointAdd { get; set; } = "/Backoffice/Shared/AddTempAttachment";
        public string EndPointRemove { get; set; } = "/Backoffice/Shared/RemoveTempAttachment";
        public string UploaderDivId { get; set; } = "uploader";
        public string AllowedExtension { get; set; }
    }
}
