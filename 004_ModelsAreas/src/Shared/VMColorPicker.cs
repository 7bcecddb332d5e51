namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for a color input.
    /// </summary>
    public class VMColorPicker
    {
    }
}
