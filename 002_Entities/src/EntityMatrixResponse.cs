using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// One selected cell of a matrix answer, given by its row and its column. A row with several
    /// columns selected gives several records.
    /// </summary>
    public class EntityMatrixResponse
    {
        /// <summary>
        /// Identifiant 
        /// </summary>
        [DataNames("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Identifiant de la réponse à la question
        /// </summary>
        [DataNames("ResponseId")]
        public int EvaluationQuestionResponseId { get; set; }

        /// <summary>
        /// Identifiant du choix dans la matrice de colonne
        /// </summary>
        [DataNames("MatrixColumnId")]
        public int MatrixColumnId { get; set; }

        /// <summary>
        /// Identifiant du choix dans la matrice de ligne
        /// </summary>
        [DataNames("MatrixRowId")]
        public int MatrixRowId { get; set; }
    }
}
