/*
 * Describes one PDF to produce and store: its file name, size and storage location, the sender,
 * project and target member, page content with substitution keys, and footer options.
 */
using System;
using System.Collections.Generic;

namespace Entities
{
    public class EntityDocumentPdf
    {
        #region Properties
        public int ProjectId { get; set; }
        public int SenderId { get; set; }
        public string OriginalFileName { get; set; }
        public int FileSize { get; set; }
        /// <summary>
        /// Each tuple pairs a string with a dictionary of string keys and values.
        /// </summary>
        public List<Tuple<string, Dictionary<string, string>>> PagesAndKeys { get; set; }
        public int TraineeProjectMemberId { get; set; }
        public string Code { get; set; }
        public Dictionary<string, string> Dictionary { get; set; }
        public bool AssignToAll { get; set; }
        public bool LandScape { get; set; }
        /// <summary>
        /// IsPrivate and SetAvailable start true and FooterString starts empty. Every other bool
        /// starts false and every other string starts null.
        /// </summary>
        public bool IsPrivate { get; set; } = true;
        public int TargetProjectMemberId { get; set; }
        public string FooterString { get; set; } = "";
        public bool Regenerate { get; set; }
        public bool WithFooter { get; set; }
        public int WidthFooter { get; set; }
        public bool footerAsHtml { get; set; }
        public bool SetAvailable { get; set; } = true;
        public string FileName { get; set; }
        public string StorageLocation { get; set; }

        #endregion

        #region Constructor
        public EntityDocumentPdf()
        {
        }
        #endregion
    }
}
