/*
 * Each training type is a distinct bit, so types can combine.
 */
namespace Socle.CrossCutting.Enums
{
    public enum ResourceTrainingType
    {
        Digital = 1 << 0,
        Presential = 1 << 1,
        Scorm = 1 << 2,
        Organizational = 1 << 3,
        Destination = 1 << 4,
    }
}
