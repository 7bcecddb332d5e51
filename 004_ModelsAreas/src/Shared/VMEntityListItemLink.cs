/*
 * Holds one action link for a list or list item: URL or script text, icon class, tooltip and
 * optional CSS class.
 */
namespace Models.Areas.Shared
{
    public class VMEntityListItemLink
    {
        public string LinkUrl { get; set; }
        public string LinkIcon { get; set; }
        public string Tooltip { get; set; }
        public string Class { get; set; }

        public VMEntityListItemLink() { }
        /// <summary>
        /// The argument order is tooltip, URL, icon, which differs from the property order;
        /// swapping them puts script text into the tooltip.
        /// </summary>
        public VMEntityListItemLink(string _tooltip, string _linkUrl, string _linkIcon)
        {
            LinkUrl = _linkUrl;
            Tooltip = _tooltip;
            LinkIcon = _linkIcon;
        }

        public VMEntityListItemLink(string _tooltip, string _linkUrl, string _linkIcon,string _class)
        {
            LinkUrl = _linkUrl;
            Tooltip = _tooltip;
            LinkIcon = _linkIcon;
            Class = _class;
        }
    }
}
