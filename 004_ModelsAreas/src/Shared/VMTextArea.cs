namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for a multi-line text input.
    /// </summary>
    public class VMTextArea
    {
    }
}
