namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for the organization tree of a destination picker.
    /// </summary>
    public class VMOrganizationTree
    {
    }
}
