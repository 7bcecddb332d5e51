using System;

using System.Data;
using System.Data.SqlClient;

using galrovex;

namespace Dal
{
  /// <summary>
  /// Static data access for the matrix cells (row, column) chosen in an answer; DalEvaluationQuestionResponse reads them.
  /// </summary>
  public static class DalEvaluationMatrixResponse
  {
    #region Create

    public static int Create(int evaluationQuestionResponseId, int matrixColumnId, int matrixRowId)
    {
      return DalProcedure.CreateWithId("EvaluationMatrixQuestionResponseCreate",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = evaluationQuestionResponseId },
        new SqlParameter("@MatrixColumnId", SqlDbType.Int) { Value = matrixColumnId },
        new SqlParameter("@MatrixRowId", SqlDbType.Int) { Value = matrixRowId });
    }

    #endregion Create
  }
}
