namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for one signature in a profile's signature list.
    /// </summary>
    public class VMSignatureItem
    {
    }
}
