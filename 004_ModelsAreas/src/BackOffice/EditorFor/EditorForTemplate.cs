/*
 * Holds the template editor's inputs around an EntityTemplate: label, kind and view dropdowns, an
 * enabled checkbox, thumbnail and position boxes, translations and identifiers. It mirrors most of
 * the studio media editor, without its URL and illustration.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForTemplate
    {
        public VMTitle TemplateTitle { get; set; }
        public EntityTemplate Template { get; set; }

        public VMTextBox Label { get; set; }
        public VMDropDownList Kind { get; set; }
        public VMDropDownList View { get; set; }

        public VMCheckbox Enabled { get; set; }

        public VMTextBox Thumbnail { get; set; }

        public VMTextBox Id { get; set; }
        public VMTextBox Position { get; set; }
        public VMTextBox ExternalId { get; set; }
        public VMTranslation Translations { get; set; }
    }
}
