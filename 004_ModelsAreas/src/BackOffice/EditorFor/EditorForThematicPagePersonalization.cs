/*
 * Collects the settings for personalizing a thematic page: color, an optional video, a community
 * link, news and publish options, a template and referents. EditorForResource nests it as
 * ThematicPagePersonalization. ThematicId and ThemeId are plain ints that read 0 when unset.
 */
using Entities;
using Models.Areas.Shared;
using System.Web.Mvc;
using System.Web;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForThematicPagePersonalization
    {
        public VMColorPicker Color { get; set; }
        public VMCheckbox AddVideo { get; set; }
        public VMStudioConnector VideoThematic { get; set; }
        public VMCheckbox LinkToCommunity { get; set; }
        public VMTextBox Community { get; set; }
        public VMTextBox CommunityName { get; set; }
        public VMCheckbox EnableNews { get; set; }
        public VMCheckboxAndDate Publish { get; set; }
        public VMDropDownList Template { get; set; }
        public VMListBox Referents { get; set; }
        public int ThematicId { get; set; }
        public int ThemeId { get; set; }
    }
}
