/*
 * Identifies a book chapter by book and chapter keys, with a translated title created empty and a
 * sort position.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForBookChapter
    {
        public int BookId { get; set; }
        public int ChapterId { get; set; }

        public VMTranslation Title { get; set; } = new VMTranslation();
        public int SortOrder { get; set; }
    }

}
