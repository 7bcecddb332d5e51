/*
 * Holds a labelled checkbox and its color, plus optional CSS classes for the label and the value.
 */
namespace Models.Areas.Shared
{
    public class VMCheckboxAndColor
    {
        public string Label { get; set; }
        public bool Value { get; set; }
        public string Color { get; set; }
        public string ClassColorLabel { get; set; }
        public string ClassColorValue { get; set; }

        public VMCheckboxAndColor()
        { }
        /// <summary>
        /// Leaves ClassColorLabel and ClassColorValue null; set them after construction if needed.
        /// </summary>
        public VMCheckboxAndColor(string label, bool value, string color)
        {
            Label = label;
            Value = value;
            Color = color;
        }
    }
}
