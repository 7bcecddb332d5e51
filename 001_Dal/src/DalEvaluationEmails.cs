using System;

using System.Data;
using System.Data.SqlClient;

using galrovex;

namespace Dal
{
  /// <summary>
  /// Static data access for the evaluation emails sent to project members, one per evaluation in resource and member.
  /// </summary>
  public static class DalEvaluationEmails
  {
    #region Get

    public static DataSet EvaluationGetEmailByEvaluationInResourceId(int evaluationInResourceId)
    {
      return GetDataSet("EvaluationGetEmailByEvaluationInResourceId",
        new SqlParameter("@EvaluationInResourceId", SqlDbType.Int) { Value = evaluationInResourceId });
    }

    public static DataSet EvaluationGetEmailByEvaluationInResourceIdAndProjectMemberId(int evaluationInResourceId, int projectMemberId)
    {
      return GetDataSet("EvaluationGetEmailByEvaluationInResourceIdAndProjectMemberId",
        new SqlParameter("@EvaluationInResourceId", SqlDbType.Int) { Value = evaluationInResourceId },
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = projectMemberId });
    }

    public static DataSet EvaluationGetEmailsByProjectMemberId(int projectMemberId)
    {
      return GetDataSet("EvaluationGetEmailsByProjectMemberId",
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = projectMemberId });
    }

    #endregion Get

    #region Create

    public static int Create(int projectMemberId, int evaluationInResourceId, bool emailSent, DateTime emailSentDateTime)
    {
      return CreateWithId("EvaluationEmailsCreate",
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = projectMemberId },
        new SqlParameter("@EvaluationInResourceId", SqlDbType.Int) { Value = evaluationInResourceId },
        new SqlParameter("@EmailSent", SqlDbType.Bit) { Value = emailSent },
        new SqlParameter("@EmailSentDateTime", SqlDbType.DateTime) { Value = emailSentDateTime });
    }

    #endregion Create

    #region Update

    /// <summary>
    /// Updates the email of the member for the evaluation in resource.
    /// </summary>
    public static int Update(int projectMemberId, int evaluationInResourceId, bool emailSent, DateTime emailSentDateTime)
    {
      return Execute("EvaluationEmailsUpdate",
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = projectMemberId },
        new SqlParameter("@EvaluationInResourceId", SqlDbType.Int) { Value = evaluationInResourceId },
        new SqlParameter("@EmailSent", SqlDbType.Bit) { Value = emailSent },
        new SqlParameter("@EmailSentDateTime", SqlDbType.DateTime) { Value = emailSentDateTime });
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
