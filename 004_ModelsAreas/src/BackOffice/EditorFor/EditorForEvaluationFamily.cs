/*
 * Carries the EntityEvaluationFamily being edited with inputs for its title, description, order
 * and ids. Order is a VMTextBox, so its value arrives as text.
 */
using System.ComponentModel.DataAnnotations;
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;


namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForEvaluationFamily
    {
        public EntityEvaluationFamily EvaluationFamily { get; set; }
        public VMTitle EvaluationFamilyTitle { get; set; }
        public VMTextArea Description { get; set; }
        public VMTextBox Title { get; set; }
        public VMTextBox Order { get; set; }
        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
    }
}
