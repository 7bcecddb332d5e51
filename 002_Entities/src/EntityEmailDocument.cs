/*
 * Carries what is needed to email one document: recipient, culture, template, document and
 * resource ids, trainee and training names, event data and dates.
 */
using System.Collections.Generic;

namespace Entities
{
    public class EntityEmailDocument
    {
        #region Properties

        public string MailTo { get; set; }
        public string Culture { get; set; }
        public int DocumentId { get; set; }
        public EntityEmail EmailTemplate { get; set; }
        public int RessourceId { get; set; }
        public string TraineeName { get; set; }
        public string TrainingName { get; set; }
        public string EventsData { get; set; }
        public int ProjectMemberId { get; set; }
        public string EventEmail { get; set; }
        public bool ToAdmin { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        /// <summary>
        /// Nullable, so a missing assigner is expressed as null. Attachments below has no
        /// initializer and stays null until set.
        /// </summary>
        public int? AssignerId { get; set; }


        public Dictionary<string, string> Attachments { get; set; }

        #endregion
        #region Constructor
        public EntityEmailDocument()
        {
        }
        #endregion
    }
}
