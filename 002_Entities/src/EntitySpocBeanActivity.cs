using System;

namespace Entities
{
    /// <summary>
    /// An activity of a SPOC bean (table SPOC_Bean_Activity).
    /// </summary>
    public class EntitySpocBeanActivity
    {
        [DataNames("activity_id")]
        public int ActivityId { get; set; }

        [DataNames("bean_id")]
        public int BeanId { get; set; }

        [DataNames("title")]
        public string Title { get; set; }

        [DataNames("descr")]
        public string Description { get; set; }

        [DataNames("ext_link")]
        public string ExternalLink { get; set; }

        [DataNames("illustration")]
        public string Illustration { get; set; }

        [DataNames("position")]
        public int Position { get; set; }

        [DataNames("author_id")]
        public int AuthorId { get; set; }

        [DataNames("fname")]
        public string AuthorFName { get; set; }

        [DataNames("lname")]
        public string AuthorLName { get; set; }

        [DataNames("email")]
        public string AuthorEmail { get; set; }

        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("creationage")]
        public int CreationAge { get; set; }

        [DataNames("mdate")]
        public DateTime LastModificationDate { get; set; }

        [DataNames("lastmodificationage")]
        public int LastModificationAge { get; set; }
    }
}
