/*
 * Collects the experience points editor's inputs around the EntityExperiencePoint being edited:
 * label, description, dropdowns for action, object and tag, translations and a points box. Unlike
 * the badge editor, TagId here is a dropdown.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForExperiencePoints
    {
        public VMTitle ExperiencePointsTitle { get; set; }
        public EntityExperiencePoint ExperiencePoints { get; set; }

        public VMTextBox Label { get; set; }
        public VMDropDownList AssociateAction { get; set; }
        public VMDropDownList AssociateObject { get; set; }
        public VMDropDownList TagId { get; set; }
        public VMTextArea Description { get; set; }

        public VMTranslation Translations { get; set; }
        public VMTextBox Points { get; set; }

        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }

    }
}
