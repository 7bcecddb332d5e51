using System;

using System.Data;
using System.Data.SqlClient;

using galrovex;

namespace Dal
{
  /// <summary>
  /// Static data access for the answers to the questions of an evaluation, and the matrix cells chosen in them.
  /// </summary>
  public static class DalEvaluationQuestionResponse
  {
    #region Get

    /// <summary>
    /// The answer of one member's response (EvaluationProjectMemberResponseId) to a question.
    /// </summary>
    public static DataSet GetByResponseIdAndQuestionId(int responseId, int questionId)
    {
      return DalProcedure.GetDataSet("EvaluationQuestionResponseGetByResponseIdAndQuestionId",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = responseId },
        new SqlParameter("@QuestionId", SqlDbType.Int) { Value = questionId });
    }

    /// <summary>
    /// The matrix cells chosen in a question answer (EvaluationQuestionResponseId).
    /// </summary>
    public static DataSet EvaluationMatrixQuestionResponseGetByResponseId(int responseId)
    {
      return DalProcedure.GetDataSet("EvaluationMatrixQuestionResponseGetByResponseId",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = responseId });
    }

    public static DataSet GetByResponseIdAndRowId(int responseId, int rowId)
    {
      return DalProcedure.GetDataSet("EvaluationMatrixQuestionResponseGetByResponseIdAndRowId",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = responseId },
        new SqlParameter("@MatrixRowId", SqlDbType.Int) { Value = rowId });
    }

    public static DataSet GetByResponseIdAndColumnId(int responseId, int columnId)
    {
      return DalProcedure.GetDataSet("EvaluationMatrixQuestionResponseGetByResponseIdAndColumnId",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = responseId },
        new SqlParameter("@MatrixColumnId", SqlDbType.Int) { Value = columnId });
    }

    #endregion Get

    #region Create

    /// <summary>
    /// A null text or scale value is stored as NULL.
    /// </summary>
    public static int Create(int evaluationProjectMemberResponseId, int questionId, string textAnswer, int? selectedScal)
    {
      return DalProcedure.CreateWithId("EvaluationQuestionResponseCreate",
        new SqlParameter("@EvaluationProjectMemberResponseId", SqlDbType.Int) { Value = evaluationProjectMemberResponseId },
        new SqlParameter("@QuestionId", SqlDbType.Int) { Value = questionId },
        new SqlParameter("@TextAnswer", SqlDbType.VarChar, -1) { Value = (object)textAnswer ?? DBNull.Value },
        new SqlParameter("@SelectedScal", SqlDbType.Int) { Value = (object)selectedScal ?? DBNull.Value });
    }

    #endregion Create
  }
}
