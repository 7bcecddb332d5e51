/*
 * Describes a place with one-line DataNames-tagged properties; Type uses kernel.Enums.PlaceType,
 * and ProjectId is held as a string.
 */
using kernel;

namespace Entities
{
    public class EntityPlace
    {
        [DataNames("Id")] public int Id { get; set; }
        [DataNames("Name")] public string Name { get; set; }
        [DataNames("Address")] public string Address { get; set; }
        [DataNames("Capacity")] public int Capacity { get; set; }
        [DataNames("Code")] public string Code { get; set; }
        [DataNames("Type")] public kernel.Enums.PlaceType Type { get; set; }
        [DataNames("weight")] public int Weight { get; set; }
        [DataNames("ext_id")] public string ExtId { get; set; }
        [DataNames("ProjectId")] public string ProjectId { get; set; }
    }

    /// <summary>
    /// Import row that keeps ExternalId, Name, Address and Capacity as text, so Capacity must parse
    /// to an int to fit EntityPlace.
    /// </summary>
    public class EntityPlaceImport
    {
        public string ExternalId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Capacity { get; set; }
    }
}
