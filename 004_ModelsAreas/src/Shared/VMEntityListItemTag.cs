/*
 * Holds a tag shown on a list item; both title and tooltip must be given, since there is no
 * parameterless constructor.
 */
namespace Models.Areas.Shared
{
    public class VMEntityListItemTag
    {
        public string Title { get; set; }
        public string Tooltip { get; set; }

        public VMEntityListItemTag(string _title,string _tooltip)
        {
            Title = _title;
            Tooltip = _tooltip;
        }
    }
}
