/*
 * Holds a book for editing as plain values. Its resource, chapter list and modality list are each
 * created empty, so callers can add to them without null checks.
 */
using Entities;
using Models.Areas.Shared;
using System.Collections.Generic;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForBook
    {
        public bool Published { get; set; }
        public string Title { get; set; }
        public EntityIdea Resource { get; set; } = new EntityIdea();
        public List<EditorForBookChapter> Chapters { get; set; } = new List<EditorForBookChapter>();
        public List<EntityModality> Modalities { get; set; } = new List<EntityModality>();

    }
}
