/*
 * Wraps the stored procedures for evaluation email records: three reads keyed by
 * evaluation-in-resource id, project member id or both, one insert and one update. Each method
 * builds typed SqlParameters and hands them to DalProcedure. DalProcedure opens and closes its own
 * SQLConn on every call, so no connection or other state is shared between calls.
 */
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

    /// <summary>
    /// The rows land in the DataSet table named by SQLConn.ResultTable, which is where callers read
    /// them.
    /// </summary>
    public static DataSet EvaluationGetEmailByEvaluationInResourceId(int evaluationInResourceId)
    {
      return DalProcedure.GetDataSet("EvaluationGetEmailByEvaluationInResourceId",
        new SqlParameter("@EvaluationInResourceId", SqlDbType.Int) { Value = evaluationInResourceId });
    }

    /// <summary>
    /// Narrows the lookup to one member, using the same key pair that Update sends.
    /// </summary>
    public static DataSet EvaluationGetEmailByEvaluationInResourceIdAndProjectMemberId(int evaluationInResourceId, int projectMemberId)
    {
      return DalProcedure.GetDataSet("EvaluationGetEmailByEvaluationInResourceIdAndProjectMemberId",
        new SqlParameter("@EvaluationInResourceId", SqlDbType.Int) { Value = evaluationInResourceId },
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = projectMemberId });
    }

    public static DataSet EvaluationGetEmailsByProjectMemberId(int projectMemberId)
    {
      return DalProcedure.GetDataSet("EvaluationGetEmailsByProjectMemberId",
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = projectMemberId });
    }

    #endregion Get

    #region Create

    public static int Create(int projectMemberId, int evaluationInResourceId, bool emailSent, DateTime emailSentDateTime)
    {
      // A default DateTime (DateTime.MinValue) lies outside the SQL datetime range, so passing one
      // makes the call fail and yields -11.
      return DalProcedure.CreateWithId("EvaluationEmailsCreate",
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
      // Returns the row count that ExecuteNonQuery reports. Unlike Create, a failing call throws
      // here instead of returning a code.
      return DalProcedure.Execute("EvaluationEmailsUpdate",
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = projectMemberId },
        new SqlParameter("@EvaluationInResourceId", SqlDbType.Int) { Value = evaluationInResourceId },
        new SqlParameter("@EmailSent", SqlDbType.Bit) { Value = emailSent },
        new SqlParameter("@EmailSentDateTime", SqlDbType.DateTime) { Value = emailSentDateTime });
    }

    #endregion Update
  }
}
