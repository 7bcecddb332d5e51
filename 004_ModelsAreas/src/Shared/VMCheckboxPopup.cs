/*
 * Holds a labelled checkbox that opens a popup with a duration, a duration unit and a redirect
 * link. The two option dictionaries start empty so a view can enumerate them right after
 * parameterless construction.
 */
using System.Collections.Generic;
namespace Models.Areas.Shared
{
    public class VMCheckboxPopup
    {
        public string Label { get; set; }
        public bool Value { get; set; }
        public string Duration { get; set; }
        public string DurationUnit { get; set; }
        public string RedirectLink { get; set; }
        public string ClassDiv { get; set; }
        /// <summary>
        /// These are public fields, not properties, so they are skipped by binders and serializers
        /// that read only properties.
        /// </summary>
        public Dictionary<string, string> DurationList = new Dictionary<string, string>();
        public Dictionary<string,string> DurationUnitList = new Dictionary<string, string>();

        public VMCheckboxPopup() { }
        /// <summary>
        /// The passed dictionaries replace the empty defaults by reference; passing null leaves the
        /// field null.
        /// </summary>
        public VMCheckboxPopup(string _label,bool _value,string _duration,string _durationUnit,string _redirectLink,Dictionary<string,string> _durationList,Dictionary<string,string> _durationUnitList)
        {
            Label = _label;
            Value = _value;
            Duration = _duration;
            DurationUnit = _durationUnit;
            RedirectLink = _redirectLink;
            DurationList = _durationList;
            DurationUnitList = _durationUnitList;
        }
    }
}
