/*
 * Holds a resource, by key and entity, together with book and chapter dropdowns for placing it in
 * a book.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForSendToBook
    {
        public int ResourceId { get; set; }
        public VMDropDownList Books { get; set; }
        public VMDropDownList Chapters { get; set; }
        public EntityIdea Resource { get; set; }
    }

}
