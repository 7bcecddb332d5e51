/*
 * Holds a multi-select list box: options as a key/value dictionary, selected values, label, flags,
 * change handler and an extra class.
 */
using System.Collections.Generic;

namespace Models.Areas.Shared
{
    public class VMListBox
    {
        /// <summary>
        /// A public field that starts empty.
        /// </summary>
        public Dictionary<string, string> List = new Dictionary<string, string>();
        public List<string> Values { get; set; }
        public string Label { get; set; }
        public bool Chosen { get; set; }
        public bool Required { get; set; }
        public bool ReadOnly { get; set; }
        public string OnChange { get; set; }
        public string AdditionalClass { get; set; }
        /// <summary>
        /// Defaults to the string "fake" unless replaced.
        /// </summary>
        public string FakeValue { get; set; } = "fake";

        public VMListBox() { }
        /// <summary>
        /// Sets only the selected values; the options stay empty.
        /// </summary>
        public VMListBox(List<string> _values)
        {
            Values = _values;
        }
        /// <summary>
        /// The flags default to false; the dictionary and list are kept by reference.
        /// </summary>
        public VMListBox(
            Dictionary<string,string> _list,
            string _label,
            List<string> _values,
            bool _chosen = false,
            bool _required = false,
            bool _readonly = false)
        {
            List = _list;
            Values = _values;
            Chosen = _chosen;
            Required = _required;
            ReadOnly = _readonly;
            Label = _label;
        }
    }
}
