/*
 * Carries a matrix question's data-row fields and its column and row lists, which can be set
 * directly or fetched through delegates.
 */
using kernel;
using galrovex;
using System;
using System.Collections.Generic;

namespace Entities
{
    public class EntityMatrix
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

        public List<EntityMatrixColumn> Columns { get; set; }
        /// <summary>
        /// This is a public field, not a property, and has no DataNames attribute, so it stays null
        /// until code assigns it.
        /// </summary>
        public Func<int, List<EntityMatrixColumn>> GetColumns;

        public List<EntityMatrixRow> Rows { get; set; }
        public Func<int, List<EntityMatrixRow>> GetRows;
    }
}
