/*
 * Groups rendering options for a form field: required and read-only flags, hidden id, label, CSS
 * classes and tooltip.
 */
namespace Models.Areas.Shared
{
    internal sealed class HtmlOptions
    {
        public bool Required { get; set; }
        public bool ReadOnly { get; set; }
        public string HiddenId { get; set; }
        public string Label { get; set; }
        public string Class { get; set; }
        public string IconClass { get; set; }
        public string Tooltip { get; set; }
    }
}
