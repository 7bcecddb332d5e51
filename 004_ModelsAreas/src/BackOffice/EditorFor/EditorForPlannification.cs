/*
 * Holds the planning editor's inputs around an EntityEmpPlannification: label, rich text
 * description and identifiers, plus a plain IdeaId key.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForPlannification
    {
        public VMTitle PlannificationTitle { get; set; }
        public EntityEmpPlannification Plannification { get; set; }

        public VMTextBox Label { get; set; }
        public VMCkeditor Description { get; set; }

        public VMTextBox Id { get; set; }

        public VMTextBox ExternalId { get; set; }

        public int IdeaId { get; set; }
    }
}
