/*
 * Holds a theme editor's state: the stored tag entity, editor objects for title, content, parent,
 * media, color, position, ids and referents, plus translations. DisplayRules and the flags
 * FromFront, CanSaveParameters and CanSaveTranslation are the only members given initial values.
 * Every other reference member starts null.
 */
using Entities;
using Models.Areas.Shared;
using System.Web.Mvc;
using System.Web;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForTheme
    {
        public VMTitle ThemeTitle { get; set; }
        public EntityTag Theme { get; set; }

        /// <summary>
        /// Both switches start false. DisplayOnHomePage here is a plain bool, separate from the
        /// checkbox of the same name further down.
        /// </summary>
        public class Display
        {
            public bool DisplayReferent { get; set; }
            public bool DisplayOnHomePage { get; set; }
        }
        public Display DisplayRules { get; set; } = new Display();

        public VMTextBox Title { get; set; }
        public VMCkeditor Content { get; set; }
        public VMDropDownList Parents { get; set; }
        public VMStudioConnector Illustration { get; set; }
        public VMStudioConnectorGeneric Video { get; set; }

        public VMTranslation Translations { get; set; }

        public VMColorPicker Color { get; set; }
        public VMTextBox Position { get; set; }

        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
        public VMTextBox ParentExternalId { get; set; }
        public VMCheckbox EnableCommunity { get; set; }

        /// <summary>
        /// A fresh model starts with FromFront false and both save flags true, so only a caller
        /// that needs different values has to set them.
        /// </summary>
        public bool FromFront { get; set; } = false;
        public bool CanSaveParameters { get; set; } = true;
        public bool CanSaveTranslation { get; set; } = true;
        public VMListBox Referents { get; set; }
        public VMListBox News { get; set; }
        public VMCheckbox DisplayOnHomePage { get; set; }
    }
}
