/*
 * Holds one activity of a bean. bean_id matches EntitySpocBean.BeanId, and the shared fields come
 * from EntitySpocItem.
 */
namespace Entities
{
    /// <summary>
    /// An activity of a SPOC bean (table SPOC_Bean_Activity).
    /// </summary>
    public class EntitySpocBeanActivity : EntitySpocItem
    {
        [DataNames("activity_id")]
        public int ActivityId { get; set; }

        [DataNames("bean_id")]
        public int BeanId { get; set; }

        /// <summary>
        /// The column descr maps to Description.
        /// </summary>
        [DataNames("descr")]
        public string Description { get; set; }

        [DataNames("ext_link")]
        public string ExternalLink { get; set; }

        [DataNames("position")]
        public int Position { get; set; }
    }
}
