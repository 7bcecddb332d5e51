using System;

namespace Entities
{
    /// <summary>
    /// A section of a SPOC (table SPOC_Section).
    /// </summary>
    public class EntitySpocSection
    {
        [DataNames("section_id")]
        public int SectionId { get; set; }

        [DataNames("spoc_id")]
        public int SpocId { get; set; }

        [DataNames("title")]
        public string Title { get; set; }

        [DataNames("descr")]
        public string Description { get; set; }

        [DataNames("program")]
        public string Program { get; set; }

        [DataNames("Code")]
        public string Code { get; set; }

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
