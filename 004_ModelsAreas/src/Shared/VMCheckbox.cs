namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for a single checkbox.
    /// </summary>
    public class VMCheckbox
    {
    }
}
