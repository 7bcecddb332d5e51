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
      return GetDataSet("EvaluationQuestionResponseGetByResponseIdAndQuestionId",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = responseId },
        new SqlParameter("@QuestionId", SqlDbType.Int) { Value = questionId });
    }

    /// <summary>
    /// The matrix cells chosen in a question answer (EvaluationQuestionResponseId).
    /// </summary>
    public static DataSet EvaluationMatrixQuestionResponseGetByResponseId(int responseId)
    {
      return GetDataSet("EvaluationMatrixQuestionResponseGetByResponseId",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = responseId });
    }

    public static DataSet GetByResponseIdAndRowId(int responseId, int rowId)
    {
      return GetDataSet("EvaluationMatrixQuestionResponseGetByResponseIdAndRowId",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = responseId },
        new SqlParameter("@MatrixRowId", SqlDbType.Int) { Value = rowId });
    }

    public static DataSet GetByResponseIdAndColumnId(int responseId, int columnId)
    {
      return GetDataSet("EvaluationMatrixQuestionResponseGetByResponseIdAndColumnId",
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
      return CreateWithId("EvaluationQuestionResponseCreate",
        new SqlParameter("@EvaluationProjectMemberResponseId", SqlDbType.Int) { Value = evaluationProjectMemberResponseId },
        new SqlParameter("@QuestionId", SqlDbType.Int) { Value = questionId },
        new SqlParameter("@TextAnswer", SqlDbType.VarChar, -1) { Value = (object)textAnswer ?? DBNull.Value },
        new SqlParameter("@SelectedScal", SqlDbType.Int) { Value = (object)selectedScal ?? DBNull.Value });
    }

    #endregion Create

    #region Helpers

    /// <summary>
    /// Runs the procedure and fills its rows into the table "Result", as SQLConn.FillDataSet names it.
    /// </summary>
    private static DataSet GetDataSet(string procedure, params SqlParameter[] parameters)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        SqlCommand cmd = new SqlCommand(procedure, sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddRange(parameters);
        DataSet dtSource = new DataSet();
        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
        {
          adapter.Fill(dtSource, SQLConn.ResultTable);
        }
        sqlConn.CloseConnection();

        return dtSource;
      }
    }

    /// <summary>
    /// Runs the procedure and returns its output @Id, or -11 when it fails.
    /// </summary>
    private static int CreateWithId(string procedure, params SqlParameter[] parameters)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        int id = -1;

        sqlConn.OpenConnection();

        SqlCommand cmd = new SqlCommand(procedure, sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddRange(parameters);

        SqlParameter paramOut = new SqlParameter("@Id", SqlDbType.Int);
        paramOut.Direction = ParameterDirection.Output;
        cmd.Parameters.Add(paramOut);

        try
        {
          cmd.ExecuteNonQuery();
          id = int.Parse(cmd.Parameters["@Id"].Value.ToString());
        }
        catch (Exception)
        {
          id = -11;
        }

        sqlConn.CloseConnection();

        return id;
      }
    }

    #endregion Helpers
  }
}
