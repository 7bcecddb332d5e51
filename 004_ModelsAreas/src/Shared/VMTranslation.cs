namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for the per-culture translations of an edited item.
    /// </summary>
    public class VMTranslation
    {
    }
}
