namespace Entities
{
    /// <summary>
    /// A resource related to a SPOC bean (table SPOC_Bean_Related).
    /// </summary>
    public class EntitySpocBeanRelated : EntitySpocItem
    {
        [DataNames("related_id")]
        public int RelatedId { get; set; }

        [DataNames("bean_id")]
        public int BeanId { get; set; }

        [DataNames("idea_id")]
        public int IdeaId { get; set; }

        [DataNames("position")]
        public int Position { get; set; }
    }
}
