/*
 * Holds one email to send or one stored email row: SMTP settings, sender, recipients, subject,
 * body and attachments, plus stored fields carrying DataNames keys. The SMTP values are read from
 * CfgVar each time an instance is created.
 */
using System;
using System.Collections.Generic;

namespace Entities
{
    public class EntityEmail
    {
        #region Properties
        public string SmtpHost { get; set; } = kernel.CfgVar.MAIL_SMTP_HOST;
        /// <summary>
        /// Convert.ToInt32 runs on every construction, so a port setting that cannot be converted
        /// makes creating any EntityEmail throw.
        /// </summary>
        public int SmtpPort { get; set; } = Convert.ToInt32(kernel.CfgVar.MAIL_SMTP_PORT);
        public String UserName { get; set; } = kernel.CfgVar.MAIL_SMTP_USERNAME;
        public String Password { get; set; } = kernel.CfgVar.MAIL_SMTP_PASSWORD;

        public string FromAddress { get; set; }

        public string FromName { get; set; }

        public string ReplyToAddress { get; set; }

        [DataNames("subject")]
        public string Subject { get; set; }

        [DataNames("content")]
        public string Body { get; set; }
        
        public string To { get; set; }

        public string Parameters { get; set; }
        public string Report { get; set; }

        public string Attachment { get; set; }

        /// <summary>
        /// Starts as an empty dictionary rather than null, so entries can be added without a null
        /// check.
        /// </summary>
        public Dictionary<string, string> Attachments { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// A regex character class matching form feed, line feed, carriage return, comma or
        /// semicolon.
        /// </summary>
        public string DefaultSplit { get; set; } = @"[\f\n\r,;]";

        public string VCalendarContent { get; set; }

        public string CustomAttachmentFileName { get; set; }

        [DataNames("email_id")]
        public int Id { get; set; }

        [DataNames("title")]
        public string Title { get; set; }

        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("ext_id")]
        public string ExternalId { get; set; }

        /// <summary>
        /// Kept as a string, unlike the int ProjectId on EntityEmpLogMail.
        /// </summary>
        [DataNames("project_id")]
        public string ProjectId { get; set; }

        [DataNames("informations")]
        public string Informations { get; set; }

        [DataNames("context")]
        public string Context { get; set; }

        [DataNames("visible")]
        public Boolean Visible { get; set; }
        #endregion

        #region Constructor
        public EntityEmail()
        {
        }
        #endregion
    }
}
