/*
 * Collects the studio media editor's inputs: name, kind and view dropdowns, enabled and
 * display-as-media checkboxes, URL, position and thumbnail boxes, an illustration, translations
 * and identifiers. The edited entity is typed as EntityModality, the same type EditorForBook lists
 * as its modalities.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForStudioMedia
    {
        public VMTitle StudioMediaTitle { get; set; }
        public EntityModality StudioMedia { get; set; }

        public VMTextBox Name { get; set; }
        public VMDropDownList Kind { get; set; }
        public VMDropDownList View { get; set; }

        public VMCheckbox Enabled { get; set; }
        public VMCheckbox DisplayAsMedia { get; set; }

        public VMTextBox Url { get; set; }
        public VMTextBox Position { get; set; }
        public VMTextBox Thumbnail { get; set; }

        public VMStudioConnector Illustration { get; set; }

        public VMTranslation Translations { get; set; }

        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
    }
}
