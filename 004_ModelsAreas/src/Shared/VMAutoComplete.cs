namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for an autocomplete input, such as the project member picker.
    /// </summary>
    public class VMAutoComplete
    {
    }
}
