namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for the title shown at the top of an editor or page.
    /// </summary>
    public class VMTitle
    {
    }
}
