/*
 * Describes one row of an entity list: label, ids, action links, nested child items, tags, icons
 * and display options. DynamicLinks merges links added through AddDynamicLink with links built
 * from the link properties on each read.
 */
using System.Collections.Generic;

namespace Models.Areas.Shared
{
    public class VMEntityListItem
    {
        public string Label { get; set; }
        public int Id { get; set; }
        public int? ParentId { get; set; }
        public string DuplicateLink { get; set; }
        public string DeleteLink { get; set; }
        public string TranslateLink { get; set; }
        public string EditLink { get; set; }
        public string DisplayLink { get; set; }
        public string ExternalId { get; set; }
        public string AjaxChildUrl { get; set; }
        private readonly List<VMEntityListItemLink> _dynamicLinks = new List<VMEntityListItemLink>();
        /// <summary>
        /// Returns a new list on every read, so adding to the result does not persist; use
        /// AddDynamicLink. Order: added links, then display, thematic create, thematic edit, edit,
        /// duplicate, delete. Emptiness is checked with IsNullOrEmpty, so a whitespace-only value
        /// still yields a link.
        /// </summary>
        public List<VMEntityListItemLink> DynamicLinks {
            get {
                var links = new List<VMEntityListItemLink>(_dynamicLinks);
                // The display, duplicate and delete values are used as the link URL unchanged.
                if (!string.IsNullOrEmpty(DisplayLink))
                {
                    links.Add(new VMEntityListItemLink
                    {
                        LinkUrl = DisplayLink,
                        LinkIcon = "fas fa-eye",
                        Tooltip = "tDetail"
                    });
                }

                // The thematic links are wrapped in a RedirectToUrl call and carry no tooltip.
                if (!string.IsNullOrEmpty(ThematicPageLinkCreate))
                {
                    links.Add(new VMEntityListItemLink
                    {
                        LinkUrl = "RedirectToUrl('"+ThematicPageLinkCreate+"',true)",
                        LinkIcon = "fa-plus",
                    });
                }
                if (!string.IsNullOrEmpty(ThematicPageLinkEdit))
                {
                    links.Add(new VMEntityListItemLink
                    {
                        LinkUrl = "RedirectToUrl('" + ThematicPageLinkEdit + "',true)",
                        LinkIcon = "fa-th",
                    });
                }
                // EditLink is wrapped in a LoadBackOfficeMVCComponent call targeting the
                // back-office container, like the create link of the list.
                if (!string.IsNullOrEmpty(EditLink))
                {
                    links.Add(new VMEntityListItemLink
                    {
                        LinkUrl = "LoadBackOfficeMVCComponent('" + EditLink + "', $('#backofficeMVCContainer'))",
                        LinkIcon = "fa-edit",
                        Tooltip = "tEdit"
                    });
                }
                if (!string.IsNullOrEmpty(DuplicateLink))
                {
                    links.Add(new VMEntityListItemLink
                    {
                        LinkUrl = DuplicateLink,
                        LinkIcon = "fa-copy",
                        Tooltip = "tDuplicate"
                    });
                }
                if (!string.IsNullOrEmpty(DeleteLink))
                {
                    links.Add(new VMEntityListItemLink
                    {
                        LinkUrl = DeleteLink,
                        LinkIcon = "fa-trash-alt",
                        Tooltip = "tDelete"
                    });
                }
                return links;
            }
        }
        public int Level { get; set; }
        public bool Sortable { get; set; }
        public string IllustrationPath { get; set; }
        public string ThematicPageLinkCreate { get; set; }
        public string ThematicPageLinkEdit { get; set; }
        public string Tooltip { get; set; }
        public string CssClass { get; set; }
        public string LiCssClass { get; set; }
        public bool IsExternal { get; set; }

        /// <summary>
        /// Starts empty so the three-level walk in the list's SourceFilter never meets a null child
        /// list.
        /// </summary>
        public List<VMEntityListItem> Items { get; set; } = new List<VMEntityListItem>();
        public List<VMEntityListItemTag> Tags { get; set; } = new List<VMEntityListItemTag>();

        public VMEntityListItem()
        { }

        /// <summary>
        /// Added links always come before the links built from properties.
        /// </summary>
        public void AddDynamicLink(VMEntityListItemLink vm)
        {
            _dynamicLinks.Add(vm);
        }

        public List<VMEntityListItemIcon> Icons { get; set; } = new List<VMEntityListItemIcon>();

        public string HiddenInformations { get; set; }
}
}
