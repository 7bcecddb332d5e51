/*
 * Holds a date range field: label, start and end dates as strings, a required flag, an optional
 * preselection, change callback names and the labels shown for each end.
 */
namespace Models.Areas.Shared
{
    public class VMDatePickerFromTo
    {
        public string Label { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public bool Required { get; set; }
        public string ClassDiv { get; set; }
        public bool PreSelectedDate { get; set; }
        public string OnStartDateChangeCallback { get; set; }
        public string OnEndDateChangeCallback { get; set; }
        /// <summary>
        /// Default label strings for the two ends; each instance can replace them.
        /// </summary>
        public string StartDateLabel { get; set; } = "tStartDate";
        public string EndDateLabel { get; set; } = "tEndDate";

        public VMDatePickerFromTo() { }
        /// <summary>
        /// Required defaults to false; the callbacks stay null.
        /// </summary>
        public VMDatePickerFromTo(string _label, string _startDate, string _endDate, bool _required = false)
        {
            Label = _label;
            EndDate = _endDate;
            StartDate = _startDate;
            Required = _required;
        }

        /// <summary>
        /// Same as the shorter constructor but also stores the callback names for start and end
        /// changes.
        /// </summary>
        public VMDatePickerFromTo(string _label, string _startDate, string _endDate, string _onStartDateChangeCallback, string _onEndDateChangeCallback, bool _required = false)
        {
            Label = _label;
            EndDate = _endDate;
            StartDate = _startDate;
            OnStartDateChangeCallback = _onStartDateChangeCallback;
            OnEndDateChangeCallback = _onEndDateChangeCallback;
            Required = _required;
        }
    }
}
