/*
 * Holds the form state for editing one action. Most inputs are wrapped in shared control models,
 * while the edited entity, its linked resource and the planning key are kept as plain values
 * beside them.
 */
using System;
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForAction
    {
        public EditorForAction()
        {
        }

        public VMTextBox Id { get; set; }

        public int PlannificationId { get; set; }

        /// <summary>
        /// Nullable, so a form can carry no resource key. PlannificationId, by contrast, is a plain
        /// int and reads 0 when never set.
        /// </summary>
        public int? ResourceId { get; set; }
        public EntityIdea Resource { get; set; }

        public VMTextBox ExternalId { get; set; }

        public VMTitle ActionTitle { get; set; }
        public EntityEmpAction Action { get; set; }

        public VMTextBox Label { get; set; }
        public VMCheckbox IsActive { get; set; }
        public VMTextBox Description { get; set; }
        public VMTextBox Subject { get; set; }
        public VMCkeditor Body { get; set; }
        public VMDropDownList DateOrder { get; set; }
        public VMListBox tActionDest { get; set; }
        public VMTextBox tActionDestExtra { get; set; }
        public VMDropDownList tTemplateChosen { get; set; }
        public VMRadio tActionBeforeAfter { get; set; }

        public VMListBox DestinationKind { get; set; }
        public VMListBox DestinationStatus { get; set; }

        public VMDatePicker CondRef { get; set; }
        public VMTextBox CondDelta { get; set; }

        public VMTranslation Translations { get; set; }
    }
}
