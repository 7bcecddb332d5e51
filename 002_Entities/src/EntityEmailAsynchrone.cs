/*
 * Carries one email queued for later sending, with its recipients, content, attachments, culture,
 * sender name and optional project.
 */
using System.Collections.Generic;

namespace Entities
{
    public class EntityEmailAsynchrone
    {
        #region Properties
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string Parameters { get; set; }
        public int? ProjectId { get; set; }
        /// <summary>
        /// The same character class as EntityEmail but without the comma. Attachments has no
        /// initializer and starts null.
        /// </summary>
        public string DefaultSplit { get; set; } = @"[\f\n\r;]";
        public string Attachment { get; set; }
        public Dictionary<string, string> Attachments { get; set; }
        public string CustomAttachementFileName { get; set; }
        public string Culture { get; set; }
        public string FromName { get; set; }
        #endregion
        #region Constructor
        public EntityEmailAsynchrone()
        {
        }
        #endregion
    }
}
