using System;

namespace Entities
{
    /// <summary>
    /// What the items of a SPOC (section, bean, knowledge, activity, related item) share: the
    /// title, the illustration, the author and the creation and modification dates.
    /// </summary>
    public abstract class EntitySpocItem
    {
        [DataNames("title")]
        public string Title { get; set; }

        [DataNames("illustration")]
        public string Illustration { get; set; }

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
