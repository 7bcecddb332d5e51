/*
 * Carries an EntityEvaluation with the inputs for its ids, title, description and family
 * drop-down, an embedded question editor and the evaluation's questions.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;


namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForEvaluation
    {
        public VMTitle EvaluationTitle { get; set; }
        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
        public VMTextBox Title { get; set; }
        public VMTextArea Description { get; set; }
        public VMDropDownList Family { get; set; }
        public EntityEvaluation Evaluation { get; set; }
        /// <summary>
        /// A single EditorForQuestion is nested here, so the evaluation page can hold one question
        /// form alongside the list.
        /// </summary>
        public EditorForQuestion EditorForQuestion { get; set; }

        /// <summary>
        /// Starts as an empty list, so an evaluation with no questions enumerates as empty instead
        /// of failing on null.
        /// </summary>
        public List<EntityQuestion> Questions { get; set; } = new List<EntityQuestion>();

    }
}
