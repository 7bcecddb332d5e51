namespace Entities
{
    /// <summary>
    /// A page template (table Templates). Enabled is stored as an int (1 or 0), as TemplateCreate
    /// takes it and DalTemplate.Update writes it.
    /// </summary>
    public class EntityTemplate
    {
        [DataNames("Id")]
        public int Id { get; set; }

        [DataNames("Name")]
        public string Name { get; set; }

        [DataNames("Enabled")]
        public int Enabled { get; set; }

        [DataNames("Kind")]
        public int Kind { get; set; }

        [DataNames("Position")]
        public int Position { get; set; }

        [DataNames("Thumbnail")]
        public string Thumbnail { get; set; }

        [DataNames("View")]
        public string View { get; set; }

        [DataNames("ext_id")]
        public string ExtId { get; set; }
    }
}
