/*
 * Holds an icon shown on a list item, with its tooltip and an optional CSS class.
 */
namespace Models.Areas.Shared
{
    public class VMEntityListItemIcon
    {
        public string LinkIcon { get; set; }
        public string Tooltip { get; set; }
        public string Class { get; set; }

        public VMEntityListItemIcon() { }
        /// <summary>
        /// Arguments go tooltip first, then the icon class.
        /// </summary>
        public VMEntityListItemIcon(string _tooltip, string _linkIcon)
        {
            Tooltip = _tooltip;
            LinkIcon = _linkIcon;
        }

        public VMEntityListItemIcon(string _tooltip, string _linkIcon, string _class)
        {
            Tooltip = _tooltip;
            LinkIcon = _linkIcon;
            Class = _class;
        }
    }
}
