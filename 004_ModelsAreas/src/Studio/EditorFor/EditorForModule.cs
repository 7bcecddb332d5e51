/*
 * Holds the editing state of a module: its resource, published flag, title and content editors,
 * ordered sections and modalities. Each member starts as a new, empty instance so views can read
 * it without null checks.
 */
using System.Collections.Generic;
using Entities;
using Models.Areas.Shared;
namespace Models.Areas.Studio.EditorFor
{
    public class EditorForModule
    {
        public EntityIdea Resource { get; set; } = new EntityIdea();

        public bool Published { get; set; }
        public VMTextBox Title { get; set; } = new VMTextBox();
        public VMTextArea Content { get; set; } = new VMTextArea();

        public List<EditorForModuleSection> Sections { get; set; } = new List<EditorForModuleSection>();
        public List<EntityModality> Modalities { get; set; } = new List<EntityModality>();
    }
}
