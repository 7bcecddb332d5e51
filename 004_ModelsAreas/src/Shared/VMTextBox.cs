namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for a single-line text input; the value is kept as a string.
    /// </summary>
    public class VMTextBox
    {
        public string Value { get; set; }

        public VMTextBox() { }
        public VMTextBox(string _value) { Value = _value; }
    }
}
