using System;

using System.Data;
using System.Data.SqlClient;

using galrovex;

namespace Dal
{
  /// <summary>
  /// Static data access for the responses of project members to an evaluation in resource.
  /// </summary>
  public static class DalEvaluationProjectMemberResponse
  {
    #region Get

    public static DataSet GetById(int id)
    {
      return GetDataSet("EvaluationProjectMemberResponseGetById",
        new SqlParameter("@Id", SqlDbType.Int) { Value = id });
    }

    public static DataSet GetByEvaluationInResourceId(int evaluationInResourceId)
    {
      return GetDataSet("EvaluationProjectMemberResponseGetByEvaluationInResourceId",
        new SqlParameter("@EvaluationInResourceId", SqlDbType.Int) { Value = evaluationInResourceId });
    }

    public static DataSet GetByEvaluationInResourceIdAndProjectMemberId(int evaluationInResourceId, int projectMemberId)
    {
      return GetDataSet("EvaluationProjectMemberResponseGetByEvaluationInResourceIdAndProjectMemberId",
        new SqlParameter("@EvaluationInResourceId", SqlDbType.Int) { Value = evaluationInResourceId },
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = projectMemberId });
    }

    #endregion Get

    #region Delete

    /// <summary>
    /// Deletes the response with its question, choice and matrix answers. True for any non-negative count, including zero rows deleted.
    /// </summary>
    public static bool DeleteCascade(int id)
    {
      return Execute("EvaluationProjectMemberResponseDeleteCascade",
        new SqlParameter("@Id", SqlDbType.Int) { Value = id }) >= 0;
    }

    #endregion Delete

    #region Create

    public static int Create(int evaluationInResourceId, int projectMemberId, DateTime responseDate, int durationInSecond)
    {
      return CreateWithId("EvaluationProjectMemberResponseCreate",
        new SqlParameter("@EvaluationInResourceId", SqlDbType.Int) { Value = evaluationInResourceId },
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = projectMemberId },
        new SqlParameter("@ResponseDate", SqlDbType.DateTime) { Value = responseDate },
        new SqlParameter("@DurationInSecond", SqlDbType.Int) { Value = durationInSecond });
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
