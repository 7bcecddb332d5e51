using System;
using kernel;
using kernel.Enums;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Entity shored procedure GetDigitalAssignations
    /// </summary>
    public class EntityDigitalAssignations
    {
        /// <summary>
        /// Idea identifier
        /// </summary>
        [DataNames("idea_id")]
        public int IdeaId { get; set; }

        /// <summary>
        /// Title
        /// </summary>
        [DataNames("title")]
        public string Title{ get; set; }

        /// <summary>
        /// External identifier
        /// </summary>
        [DataNames("ext_id")]
        public string ExternalId { get; set; }

        /// <summary>
        /// Number of session assigned
        /// </summary>
        [DataNames("CountAssignedSessions")]
        public int CountAssignedSessions { get; set; }

        /// <summary>
        /// modality
        /// </summary>
        [DataNames("Modality")]
        public string Modality { get; set; }

        /// <summary>
        /// Language
        /// </summary>
        [DataNames("Language")]
        public string Language { get; set; }

        /// <summary>
        /// Creation date
        /// </summary>
        [DataNames("cdate")]
        public DateTime? CreationDate { get; set; }

        /// <summary>
        /// Number of time the capsule was seen
        /// </summary>
        [DataNames("viewcount")]
        public int ViewCount { get; set; }

        /// <summary>
        /// Plain-text title cut to CfgVar.RESOURCE_TITLE_MAX_LENGTH. With a limit of 50, a
        /// 60-character text keeps 47 characters plus "...", for 50 in all.
        /// </summary>
        public string TitleCalculted
        {
            get
            {
                // Text that is null or whitespace, or that already fits within the limit, is
                // returned unchanged.
                if (string.IsNullOrWhiteSpace(Utils.htm2txt(Title)) || Utils.htm2txt(Title).Length <= CfgVar.RESOURCE_TITLE_MAX_LENGTH)
                { 
                    return Utils.htm2txt(Title); 
                }
                return Utils.htm2txt(Title).Substring(0, CfgVar.RESOURCE_TITLE_MAX_LENGTH-3) + "...";
            }
        }
    }
}
