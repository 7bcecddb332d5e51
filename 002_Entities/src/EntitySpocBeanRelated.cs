using System;

namespace Entities
{
    /// <summary>
    /// A resource related to a SPOC bean (table SPOC_Bean_Related).
    /// </summary>
    public class EntitySpocBeanRelated
    {
        [DataNames("related_id")]
        public int RelatedId { get; set; }

        [DataNames("bean_id")]
        public int BeanId { get; set; }

        [DataNames("idea_id")]
        public int IdeaId { get; set; }

        [DataNames("title")]
        public string Title { get; set; }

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
