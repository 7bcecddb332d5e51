using System;

using System.Data;
using System.Data.SqlClient;

using galrovex;

namespace Dal
{
  /// <summary>
  /// Static data access for the links of an evaluation to an idea, a message (session) or a project member.
  /// </summary>
  public static class DalEvaluationInResource
  {
    #region Get

    public static DataSet GetAll()
    {
      return GetDataSet("EvaluationInResourceGetAll");
    }

    public static DataSet Get(int id)
    {
      return GetDataSet("EvaluationInResourceGetById",
        new SqlParameter("@Id", SqlDbType.Int) { Value = id });
    }

    public static DataSet GetByIdeaId(int ideaId)
    {
      return GetDataSet("EvaluationInResourceGetByIdeaId",
        new SqlParameter("@IdeaId", SqlDbType.Int) { Value = ideaId });
    }

    /// <summary>
    /// Links of the session's message (event).
    /// </summary>
    public static DataSet GetByISessionId(int sessionId)
    {
      return GetDataSet("EvaluationInResourceGetBySessionId",
        new SqlParameter("@SessionId", SqlDbType.Int) { Value = sessionId });
    }

    #endregion Get

    #region Create

    /// <summary>
    /// A null id or delay is stored as NULL.
    /// </summary>
    public static int Create(int evaluationId, int? ideaId, int? messageId, int? projectMemberId, int? delayDay)
    {
      return CreateWithId("EvaluationInResourceCreate",
        new SqlParameter("@EvaluationId", SqlDbType.Int) { Value = evaluationId },
        new SqlParameter("@IdeaId", SqlDbType.Int) { Value = (object)ideaId ?? DBNull.Value },
        new SqlParameter("@MessageId", SqlDbType.Int) { Value = (object)messageId ?? DBNull.Value },
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = (object)projectMemberId ?? DBNull.Value },
        new SqlParameter("@DelayDay", SqlDbType.Int) { Value = (object)delayDay ?? DBNull.Value });
    }

    #endregion Create

    #region Update

    public static int Update(int id, int evaluationId, int? ideaId, int? messageId, int? projectMemberId, int? delayDay)
    {
      return Execute("EvaluationInResourceUpdate",
        new SqlParameter("@Id", SqlDbType.Int) { Value = id },
        new SqlParameter("@EvaluationId", SqlDbType.Int) { Value = evaluationId },
        new SqlParameter("@IdeaId", SqlDbType.Int) { Value = (object)ideaId ?? DBNull.Value },
        new SqlParameter("@MessageId", SqlDbType.Int) { Value = (object)messageId ?? DBNull.Value },
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = (object)projectMemberId ?? DBNull.Value },
        new SqlParameter("@DelayDay", SqlDbType.Int) { Value = (object)delayDay ?? DBNull.Value });
    }

    #endregion Update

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

    /// <summary>
    /// Runs the procedure and returns the count of rows it changed.
    /// </summary>
    private static int Execute(string procedure, params SqlParameter[] parameters)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        SqlCommand cmd = new SqlCommand(procedure, sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddRange(parameters);
        int ret = cmd.ExecuteNonQuery();
        sqlConn.CloseConnection();

        return ret;
      }
    }

    #endregion Helpers
  }
}
