/*
 * Holds one stored file or video of a project. Its extension, storage path and thumbnail URL are
 * derived from the stored names. Its icon and preview URLs are loaded lazily through delegates
 * that the creator assigns. Each lazy value is computed on first read when its delegate is set,
 * then cached; a null result is tried again on the next read.
 */
using System;

namespace Entities
{
    public class EntityDocument
    {
        #region Properties

        [DataNames("document_id")]
        public int DocumentId { get; set; }

        [DataNames("project_id")]
        public int ProjectId { get; set; }

        [DataNames("sender_id")]
        public int SenderId { get; set; }

        [DataNames("filesize")]
        public int FileSize { get; set; }

        [DataNames("originalfilename")]
        public string OriginalFileName { get; set; }

        [DataNames("storagelocation")]
        public string StorageLocation { get; set; }

        [DataNames("storagefilename")]
        public string StorageFileName { get; set; }

        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("creationage")]
        public int CreationAge { get; set; }

        [DataNames("isprivate")]
        public bool IsPrivate { get; set; }

        [DataNames("isvideo")]
        public bool IsVideo { get; set; }

        [DataNames("videoservice")]
        public string VideoService { get; set; }

        [DataNames("video_id")]
        public string VideoId { get; set; }

        [DataNames("pm_id")]
        public int TargetProjectMemberId { get; set; }

        [DataNames("code")]
        public string Code { get; set; }

        [DataNames("kind")]
        public int Kind { get; set; }

        [DataNames("objectId")]
        public int ObjectId { get; set; }

        public bool IsDeposited => string.IsNullOrEmpty(Code);

        /// <summary>
        /// Takes the text after the last dot, lowercased, so "Report.PDF" gives "pdf". With no dot,
        /// LastIndexOf returns -1 and the start becomes 0, so "README" gives "readme". A null name
        /// gives an empty string.
        /// </summary>
        public string Extension
        {
            get
            {
                if (OriginalFileName != null)
                {
                    return OriginalFileName.Substring(OriginalFileName.LastIndexOf(".") + 1).ToLower();
                }
                return string.Empty;
            }
        }

        public string Base64 { get; set; }


        public String PreviewImageUrl
        {
            get
            {
                // For project 12, StorageFileName "abc" and original name "x.PDF" this is
                // THUMBNAIL_URL + "tipi_12/pr_abc.pdf". THUMBNAIL_URL must end with a slash for
                // that to form a path.
                return kernel.CfgVar.THUMBNAIL_URL + "tipi_" + ProjectId.ToString() + "/pr_" + StorageFileName + "." + Extension;
            }
        }
        #endregion

        #region Constructor
        public EntityDocument()
        {
        }
        #endregion

        public Func<string, string> GetIcon;

        private string _iconUrl;

        public string IconUrl
        {
            get
            {
                // GetIcon receives the original file name, and its result is appended to the
                // attachments image folder.
                if (_iconUrl == null && !string.IsNullOrEmpty(OriginalFileName) && GetIcon != null)
                {
                    _iconUrl = "/Content/img/attachments/" + GetIcon(OriginalFileName);
                }
                return _iconUrl;
            }
        }

        public Func<EntityDocument, string> GetPreviewUrl;

        private string _previewUrl;

        public string PreviewUrl
        {
            get
            {
                if (_previewUrl == null && GetPreviewUrl != null)
                {
                    _previewUrl = GetPreviewUrl(this);
                }
                return _previewUrl;
            }
        }

        public string TargetProjectMemberName { get; set; }

        /// <summary>
        /// Joins the two strings with no separator, so StorageLocation needs its own trailing one.
        /// </summary>
        public string StoragePath => StorageLocation + StorageFileName;
    }
}
