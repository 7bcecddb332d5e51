using Entities;
using Models.Areas.Shared;
using System.Web.Mvc;

namespace Models.Areas.BackOffice.EditorFor
{
    /// <summary>
    /// Form model for an e-mail template, with its subject, body and translations.
    /// </summary>
    public class EditorForEmailTemplate
    {
        public EditorForEmailTemplate() { }

        public EntityEmpTemplate EmailTemplate { get; set; }

        public VMTitle EmailTemplateTitle { get; set; }

        public VMTextBox Label { get; set; }
        public VMTextArea Description { get; set; }
        public VMTextBox Subject { get; set; }
        /// <summary>
        /// Body comes from a rich text editor, which posts HTML and needs AllowHtml to bind.
        /// </summary>
        [AllowHtml]
        public VMCkeditor Body { get; set; }
        public VMTranslation Translations { get; set; }

        public VMTextBox Id { get; set; }

        public VMTextBox ExternalId { get; set; }
    }
}
