/*
 * Holds the modality editor's inputs around an EntityTag, as the keyword editor does. These are
 * title and description, a types dropdown, an illustration picker, translations and identifier
 * boxes.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForModality
    {
        public VMTitle ModalityTitle { get; set; }
        public EntityTag Modality { get; set; }

        public VMTextBox Title { get; set; }
        public VMTextArea Description { get; set; }

        public VMDropDownList Types { get; set; }

        public VMStudioConnector Illustration { get; set; }

        public VMTranslation Translations { get; set; }

        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
    }
}
