namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for a drop-down list; Value is the selected option.
    /// </summary>
    public class VMDropDownList
    {
        public string Value { get; set; }

        public VMDropDownList() { }
        public VMDropDownList(string _value) { Value = _value; }
    }
}
