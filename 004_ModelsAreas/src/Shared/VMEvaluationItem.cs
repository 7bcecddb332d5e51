namespace Models.Areas.Shared
{
    /// <summary>
    /// View model for one evaluation in a profile's evaluation list.
    /// </summary>
    public class VMEvaluationItem
    {
    }
}
