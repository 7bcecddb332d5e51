/*
 * Wraps the stored procedures for the rows that tie an evaluation to an idea, a message or a
 * project member, with an optional delay in days. Reads return a DataSet, Create returns the new
 * id and Update returns the affected row count. All of them go through DalProcedure, which opens
 * one connection per call.
 */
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
      // Takes no filter, so the whole set of links comes back in one DataSet.
      return DalProcedure.GetDataSet("EvaluationInResourceGetAll");
    }

    public static DataSet Get(int id)
    {
      return DalProcedure.GetDataSet("EvaluationInResourceGetById",
        new SqlParameter("@Id", SqlDbType.Int) { Value = id });
    }

    public static DataSet GetByIdeaId(int ideaId)
    {
      return DalProcedure.GetDataSet("EvaluationInResourceGetByIdeaId",
        new SqlParameter("@IdeaId", SqlDbType.Int) { Value = ideaId });
    }

    /// <summary>
    /// Links of the session's message (event).
    /// </summary>
    public static DataSet GetByISessionId(int sessionId)
    {
      return DalProcedure.GetDataSet("EvaluationInResourceGetBySessionId",
        new SqlParameter("@SessionId", SqlDbType.Int) { Value = sessionId });
    }

    #endregion Get

    #region Create

    /// <summary>
    /// A null id or delay is stored as NULL.
    /// </summary>
    public static int Create(int evaluationId, int? ideaId, int? messageId, int? projectMemberId, int? delayDay)
    {
      // Boxing a null int? gives null, so ?? swaps in DBNull.Value: an ideaId of null is sent as
      // NULL and an ideaId of 7 is sent as 7. The evaluationId is a plain int and is always sent.
      // The call returns the new id, or -11 on failure.
      return DalProcedure.CreateWithId("EvaluationInResourceCreate",
        new SqlParameter("@EvaluationId", SqlDbType.Int) { Value = evaluationId },
        new SqlParameter("@IdeaId", SqlDbType.Int) { Value = (object)ideaId ?? DBNull.Value },
        new SqlParameter("@MessageId", SqlDbType.Int) { Value = (object)messageId ?? DBNull.Value },
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = (object)projectMemberId ?? DBNull.Value },
        new SqlParameter("@DelayDay", SqlDbType.Int) { Value = (object)delayDay ?? DBNull.Value });
    }

    #endregion Create

    #region Update

    /// <summary>
    /// Sends every column for row id. A null link or delay is sent as NULL rather than left out, so
    /// the caller must pass the current values of the fields it does not mean to change.
    /// </summary>
    public static int Update(int id, int evaluationId, int? ideaId, int? messageId, int? projectMemberId, int? delayDay)
    {
      // Returns the count that ExecuteNonQuery reports, and a failing call throws.
      return DalProcedure.Execute("EvaluationInResourceUpdate",
        new SqlParameter("@Id", SqlDbType.Int) { Value = id },
        new SqlParameter("@EvaluationId", SqlDbType.Int) { Value = evaluationId },
        new SqlParameter("@IdeaId", SqlDbType.Int) { Value = (object)ideaId ?? DBNull.Value },
        new SqlParameter("@MessageId", SqlDbType.Int) { Value = (object)messageId ?? DBNull.Value },
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = (object)projectMemberId ?? DBNull.Value },
        new SqlParameter("@DelayDay", SqlDbType.Int) { Value = (object)delayDay ?? DBNull.Value });
    }

    #endregion Update
  }
}
