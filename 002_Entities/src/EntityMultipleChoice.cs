/*
 * Holds a multiple-choice question's selection and randomize flags from data rows, with its
 * choices stored as a list or obtained through a delegate field that maps an int to a list.
 */
using System;
using System.Collections.Generic;
using kernel;
using galrovex;

namespace Entities
{
    public class EntityMultipleChoice
    {
        /// <summary>
        /// Identifiant 
        /// </summary>
        [DataNames("QuestionId")]
        public int QuestionId { get; set; }

        /// <summary>
        /// Selection multiple ou non
        /// </summary>
        [DataNames("IsMultipleSelection")]
        public bool IsMultipleSelection { get; set; }

        /// <summary>
        /// Randomiser
        /// </summary>
        [DataNames("IsRandomize")]
        public bool IsRandomize { get; set; }

        public List<EntityMultipleChoiceItem> Choices { get; set; }
        /// <summary>
        /// This field is null until a caller assigns it.
        /// </summary>
        public Func<int, List<EntityMultipleChoiceItem>> GetChoices;
    }
}
