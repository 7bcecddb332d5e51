namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for a studio media slot (illustration, video) of an edited item.
    /// </summary>
    public class VMStudioConnectorGeneric
    {
    }
}
