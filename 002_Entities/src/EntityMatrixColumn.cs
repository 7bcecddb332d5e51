using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Column of a matrix question. MatrixId links it to its matrix, and Order gives its display
    /// position among the columns.
    /// </summary>
    public class EntityMatrixColumn
    {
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
        /// Titre de la colonne
        /// </summary>
        [DataNames("Title")]
        public string Title { get; set; }

        /// <summary>
        /// Ordre
        /// </summary>
        [DataNames("Order")]
        public int Order { get; set; }
    }
}
