namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for the display rules of the project member editor.
    /// </summary>
    public class VMProjectMembersDisplayRules
    {
    }
}
