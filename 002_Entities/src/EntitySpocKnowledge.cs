namespace Entities
{
    /// <summary>
    /// A knowledge item of a SPOC section.
    /// </summary>
    public class EntitySpocKnowledge : EntitySpocItem
    {
        [DataNames("knowledge_id")]
        public int KnowledgeId { get; set; }

        [DataNames("section_id")]
        public int SectionId { get; set; }
    }
}
