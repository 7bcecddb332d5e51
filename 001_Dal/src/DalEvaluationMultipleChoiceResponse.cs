using System;

using System.Data;
using System.Data.SqlClient;

using galrovex;

namespace Dal
{
  /// <summary>
  /// Static data access for the choices selected in an answer to a multiple choice question.
  /// </summary>
  public static class DalEvaluationMultipleChoiceResponse
  {
    #region Get

    /// <summary>
    /// The choices selected in a question answer (EvaluationQuestionResponseId).
    /// </summary>
    public static DataSet GetByResponseId(int responseId)
    {
      return GetDataSet("EvaluationMultipleChoiceResponseGetByResponseId",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = responseId });
    }

    public static DataSet GetByResponseIdAndChoiceId(int responseId, int choiceId)
    {
      return GetDataSet("EvaluationMultipleChoiceResponseGetByResponseIdAndChoiceId",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = responseId },
        new SqlParameter("@ChoiceId", SqlDbType.Int) { Value = choiceId });
    }

    #endregion Get

    #region Create

    public static int Create(int evaluationQuestionResponseId, int choiceId)
    {
      return CreateWithId("EvaluationMultipleChoiceResponseCreate",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = evaluationQuestionResponseId },
        new SqlParameter("@ChoiceId", SqlDbType.Int) { Value = choiceId });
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
