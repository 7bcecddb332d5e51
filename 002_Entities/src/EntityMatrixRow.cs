/*
 * Describes one matrix row read from data rows, plus the columns selected on that row, each given
 * only by an id.
 */
using System.Collections.Generic;
using kernel;
using galrovex;

namespace Entities
{
    public class EntityMatrixRow
    {
        public EntityMatrixRow()
        {
            // The list starts empty so callers can add selected columns to a new row without
            // checking for null.
            SelectedColumns = new List<EntitySelectedMatrixColumn>();
        }

        /// <summary>
        /// Identifiant 
        /// </summary>
        [DataNames("Id")]
        public int Id { get; set; }
        
        /// <summary>
        /// Identifiant de la matrice
        /// </summary>
        [DataNames("MatrixId")]
        public int MatrixId { get; set; }
        
        /// <summary>
        /// Titre de la ligne
        /// </summary>
        [DataNames("Title")]
        public string Title { get; set; }
        
        /// <summary>
        /// Ordre
        /// </summary>
        [DataNames("Order")]
        public int Order { get; set; }
        public List<EntitySelectedMatrixColumn> SelectedColumns { get; set; }
    }

    public class EntitySelectedMatrixColumn
    {
        /// <summary>
        /// Unlike the row's fields, this carries no DataNames attribute.
        /// </summary>
        public int Id { get; set; }
    }
}
