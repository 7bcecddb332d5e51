using System;

namespace Entities
{
    /// <summary>
    /// A resource placed in a thematic, highlighted there between HighlightedFrom and HighlightedTo.
    /// </summary>
    public class EntityThematicResource
    {
        [DataNames("Thematic_Id")]
        public int ThematicId { get; set; }

        [DataNames("idea_id")]
        public int ResourceId { get; set; }

        [DataNames("Highlighted")]
        public bool Highlighted { get; set; }

        [DataNames("Highlighted_From")]
        public DateTime? HighlightedFrom { get; set; }

        [DataNames("Highlighted_To")]
        public DateTime? HighlightedTo { get; set; }
    }
}
