namespace Entities.Planning
{
    /// <summary>
    /// An entry of a planning view: an event or an unavailability (kernel.Planning).
    /// </summary>
    public class PlanningElement
    {
    }
}
