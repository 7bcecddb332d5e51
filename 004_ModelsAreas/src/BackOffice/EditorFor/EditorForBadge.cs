/*
 * Bundles the badge editor's controls around the EntityBadge being edited. These are a title,
 * label and description boxes, dropdowns for the associated action and object, translations, an
 * illustration picker and the identifier boxes.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForBadge
    {
        public VMTitle BadgeTitle { get; set; }
        public EntityBadge Badge { get; set; }

        public VMTextBox Label { get; set; }
        public VMDropDownList AssociateAction { get; set; }
        public VMDropDownList AssociateObject { get; set; }
        public VMTextBox TagId { get; set; }
        public VMTextBox Description { get; set; }

        public VMTranslation Translations { get; set; }

        public VMStudioConnector Illustration { get; set; }

        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
    }
}
