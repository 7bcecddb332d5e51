/*
 * Holds a radio group: the selected value, the options dictionary, label, required flag and CSS
 * class.
 */
using System.Collections.Generic;
namespace Models.Areas.Shared
{
    public class VMRadio
    {
        public string Label { get; set; }
        public string Value { get; set; }
        public bool Required { get; set; }
        public string Class { get; set; }

        /// <summary>
        /// A public field that starts empty; the full constructor replaces it by reference.
        /// </summary>
        public Dictionary<string,string> Values = new Dictionary<string, string>();

        public VMRadio() { }
        public VMRadio(string _value,Dictionary<string,string> _values,string _label,string _class)
        {
            Label = _label;
            Value = _value;
            Values = _values;
            Class = _class;
        }
    }
}
