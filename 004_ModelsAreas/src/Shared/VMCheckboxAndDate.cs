/*
 * Holds a labelled checkbox together with a start and end date, both kept as strings, and a
 * wrapper CSS class.
 */
namespace Models.Areas.Shared
{
    public class VMCheckboxAndDate
    {
        public string Label { get; set; }
        public bool Value { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string ClassDiv { get; set; } 

        public VMCheckboxAndDate() { }
        /// <summary>
        /// Arguments go start then end, although the body assigns end first; ClassDiv stays null.
        /// </summary>
        public VMCheckboxAndDate(string _label,bool _value,string _startDate,string _endDate)
        {
            Label = _label;
            Value = _value;
            EndDate = _endDate;
            StartDate = _startDate;
        }
    }
}
