using System;

namespace Entities
{
    /// <summary>
    /// A knowledge item of a SPOC section.
    /// </summary>
    public class EntitySpocKnowledge
    {
        [DataNames("knowledge_id")]
        public int KnowledgeId { get; set; }

        [DataNames("section_id")]
        public int SectionId { get; set; }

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
