namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for a keyword text input.
    /// </summary>
    public class VMTextBoxKeyword
    {
    }
}
