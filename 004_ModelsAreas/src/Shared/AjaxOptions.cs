/*
 * Holds an Ajax request method and the name of a change handler; it is internal to this assembly.
 */
namespace Models.Areas.Shared
{
    internal sealed class AjaxOptions
    {
        public string Method { get; set; }
        public string OnChange { get; set; }
    }
}
