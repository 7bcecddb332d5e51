namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for a password input.
    /// </summary>
    public class VMPassword
    {
    }
}
