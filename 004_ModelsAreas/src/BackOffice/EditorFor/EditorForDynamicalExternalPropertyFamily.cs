/*
 * Carries the EntityExtPropDefFamily being edited together with the inputs for its title,
 * description, order and ids, plus a VMTranslation block. Order is held as a VMTextBox, not a
 * number, so its value arrives as text.
 */
using System.ComponentModel.DataAnnotations;
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForDynamicalExternalPropertyFamily
    {
        public EntityExtPropDefFamily ExtPropDefFamily { get; set; }
        public VMTitle ExtPropDefFamilyTitle { get; set; }
        public VMTextArea Description { get; set; }
        public VMTextBox Title { get; set; }
        public VMTextBox Order { get; set; }
        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
        public VMTranslation Translations { get; set; }
    }
}
