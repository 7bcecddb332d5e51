/*
 * Holds one section row of a SPOC. spoc_id matches EntitySpoc.SpocId, and the title, author and
 * dates come from EntitySpocItem.
 */
namespace Entities
{
    /// <summary>
    /// A section of a SPOC (table SPOC_Section).
    /// </summary>
    public class EntitySpocSection : EntitySpocItem
    {
        [DataNames("section_id")]
        public int SectionId { get; set; }

        [DataNames("spoc_id")]
        public int SpocId { get; set; }

        [DataNames("descr")]
        public string Description { get; set; }

        [DataNames("program")]
        public string Program { get; set; }

        /// <summary>
        /// This column is capitalised as Code, while EntitySpocSessionSection maps a column named
        /// code.
        /// </summary>
        [DataNames("Code")]
        public string Code { get; set; }

        [DataNames("position")]
        public int Position { get; set; }
    }
}
