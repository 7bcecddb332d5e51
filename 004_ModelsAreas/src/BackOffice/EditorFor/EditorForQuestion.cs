/*
 * Holds the inputs of one question form: text, type, order, the required, multiple-selection and
 * randomize flags, scale bounds and labels, and the EntityQuestion itself.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;


namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForQuestion
    {

        public VMTextBox Id { get; set; }
        /// <summary>
        /// A plain int, not an input, linking the question to the evaluation that owns it.
        /// </summary>
        public int EvaluationId { get; set; }
        public VMTextArea Title { get; set; }
        public VMTextArea Description { get; set; }
        public VMDropDownList Type { get; set; }
        public VMTextBox Order { get; set; }
        public VMCheckbox IsRequired { get; set; }
        public VMCheckbox IsMultipleSelection { get; set; }
        public VMCheckbox IsRandomize { get; set; }
        /// <summary>
        /// FromValue and LastValue are drop-down lists that bound the scale; the three labels below
        /// name its low, medium and upper points.
        /// </summary>
        public VMDropDownList FromValue { get; set; }
        public VMDropDownList LastValue { get; set; }
        public VMTextBox LowScaleLabel { get; set; }
        public VMTextBox MediumScaleLabel { get; set; }
        public VMTextBox HeightScaleLabel { get; set; }
        public EntityQuestion Question { get; set; }
    }
}
