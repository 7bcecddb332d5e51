/*
 * Holds a numeric input's value as a string, with label, required and read-only flags and an extra
 * CSS class.
 */
namespace Models.Areas.Shared
{
    public class VMDigitalPicker
    {
        public string Value { get; set; }
        public string Label { get; set; }
        public bool Required { get; set; }
        public bool ReadOnly { get; set; }
        public string AdditionalClass { get; set; }

        public VMDigitalPicker()
        { }
        /// <summary>
        /// The value comes first here, before the label, unlike most sibling view models; both
        /// flags default to false.
        /// </summary>
        public VMDigitalPicker(string _value,string _label,bool _required = false,bool _readonly = false)
        {
            Label = _label;
            ReadOnly = _readonly;
            Required = _required;
            Value = _value;
        }
    }
}
