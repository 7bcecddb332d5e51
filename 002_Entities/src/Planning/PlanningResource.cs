namespace Entities.Planning
{
    /// <summary>
    /// A resource line of a planning view: a place or an instructor (kernel.Planning).
    /// </summary>
    public class PlanningResource
    {
    }
}
