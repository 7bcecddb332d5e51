/*
 * Describes an entity list: sort and search flags, a title, nested items and toolbar links.
 * SourceFilter walks the item tree to derive distinct prefixes. DynamicLinks adds a create link at
 * the front once CreateLink is set, keeping it in the backing list.
 */
using System.Collections.Generic;
using System.Linq;
namespace Models.Areas.Shared
{
    public class VMEntityList
    {
        public bool Sortable { get; set; }
        public bool SearchBar { get; set; }
        private List<string> _sourceFilter { get; set; }
        /// <summary>
        /// Walks only three levels (items, their children, grandchildren); deeper items are
        /// ignored. Each value must be non-blank and contain '_', and keeps the part before its
        /// first '_'. Example: "news_12", "news_13", "event_4", "x" give ["news", "event"].
        /// </summary>
        public List<string> SourceFilter {
            get {
                _sourceFilter = new List<string>();
                foreach(VMEntityListItem item_0 in Items)
                {
                    _sourceFilter.Add(item_0.ExternalId);
                    foreach(VMEntityListItem item_1 in item_0.Items)
                    {
                        _sourceFilter.Add(item_1.ExternalId);
                        foreach(VMEntityListItem item_2 in item_1.Items)
                        {
                            _sourceFilter.Add(item_2.ExternalId);
                        }
                    }
                }

                return _sourceFilter.Where(x => !string.IsNullOrWhiteSpace(x) && x.Contains("_")).Select(x => x.Split('_')[0]).Distinct().ToList();
            }
        }
        public string CreateLink { get; set; }
        public string Title { get; set; }

        private readonly List<VMEntityListItemLink> _dynamicLinks = new List<VMEntityListItemLink>();
        /// <summary>
        /// The create link is written into the backing list, so it persists. The Any check stops
        /// repeated reads from inserting it again. If CreateLink changes, a second create link with
        /// the new URL is inserted at index 0.
        /// </summary>
        public List<VMEntityListItemLink> DynamicLinks {
            get { if (!string.IsNullOrWhiteSpace(CreateLink) && !_dynamicLinks.Any(l => l.LinkUrl == "LoadBackOfficeMVCComponent('" + CreateLink + "', $('#backofficeMVCContainer'))"))
                {
                    _dynamicLinks.Insert(0,new VMEntityListItemLink
                    {
                        LinkUrl = "LoadBackOfficeMVCComponent('" + CreateLink + "', $('#backofficeMVCContainer'))",
                        LinkIcon = "far fa-plus-square",
                        Tooltip = "tCreate"
                    });
                }
                return _dynamicLinks;
            }
        }
        /// <summary>
        /// Appended links come after the create link, which is always inserted at index 0.
        /// </summary>
        public void AddDynamicLink(VMEntityListItemLink vm)
        {        
            _dynamicLinks.Add(vm);
        }

        public List<VMEntityListItem> Items { get; set; } = new List<VMEntityListItem>();

    }
}
