/*
 * Holds a single date field as a string, with label, required flag, wrapper class, change callback
 * name and a flag to cap the date at today.
 */
namespace Models.Areas.Shared
{
    public class VMDatePicker
    {
        public string Label { get; set; }
        public string Value { get; set; }
        public bool Required { get; set; }
        public string ClassDiv { get; set; }
        public string Callback { get; set; }
        public bool MaxDateToDay { get; set; }

        public VMDatePicker() { }
        /// <summary>
        /// Only label and value are set; Required and MaxDateToDay stay false.
        /// </summary>
        public VMDatePicker(string _label,string _value) {
            Label = _label;
            Value = _value;
        }
    }
}
