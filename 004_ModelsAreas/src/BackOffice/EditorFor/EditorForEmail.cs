/*
 * Carries the EntityEmail being edited with its form inputs: title, subject, body, informations,
 * context, visibility and ids, plus a VMTranslation block for translated values.
 */
using System.ComponentModel.DataAnnotations;
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;


namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForEmail
    {
        public EntityEmail Email { get; set; }

        public VMTitle EmailTitle { get; set; }

        public VMTextBox Title { get; set; }

        public VMTextBox Subject { get; set; }

        /// <summary>
        /// Body uses VMCkeditor, while Informations and Context below use VMTextArea.
        /// </summary>
        public VMCkeditor Body { get; set; }

        public VMTextArea Informations { get; set; }

        public VMTranslation Translations { get; set; }

        public VMTextBox Id { get; set; }

        public VMTextBox ExternalId { get; set; }

        public VMTextArea Context { get; set; }

        public VMCheckbox Visible { get; set; }

    }
}
