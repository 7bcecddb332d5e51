/*
 * Wraps the stored procedures for a member's response to an evaluation in resource. It offers
 * lookups by response id, by evaluation in resource, or by that and the member together, plus a
 * cascading delete and an insert. Every call goes through DalProcedure, which uses its own
 * connection.
 */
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
      return DalProcedure.GetDataSet("EvaluationProjectMemberResponseGetById",
        new SqlParameter("@Id", SqlDbType.Int) { Value = id });
    }

    public static DataSet GetByEvaluationInResourceId(int evaluationInResourceId)
    {
      return DalProcedure.GetDataSet("EvaluationProjectMemberResponseGetByEvaluationInResourceId",
        new SqlParameter("@EvaluationInResourceId", SqlDbType.Int) { Value = evaluationInResourceId });
    }

    /// <summary>
    /// Gives the rows of one member for one evaluation in resource.
    /// </summary>
    public static DataSet GetByEvaluationInResourceIdAndProjectMemberId(int evaluationInResourceId, int projectMemberId)
    {
      return DalProcedure.GetDataSet("EvaluationProjectMemberResponseGetByEvaluationInResourceIdAndProjectMemberId",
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
      // ExecuteNonQuery reports -1 when the procedure returns no row count, for example with SET
      // NOCOUNT ON, so only that case gives false. A failing call throws rather than returning
      // false.
      return DalProcedure.Execute("EvaluationProjectMemberResponseDeleteCascade",
        new SqlParameter("@Id", SqlDbType.Int) { Value = id }) >= 0;
    }

    #endregion Delete

    #region Create

    public static int Create(int evaluationInResourceId, int projectMemberId, DateTime responseDate, int durationInSecond)
    {
      return DalProcedure.CreateWithId("EvaluationProjectMemberResponseCreate",
        new SqlParameter("@EvaluationInResourceId", SqlDbType.Int) { Value = evaluationInResourceId },
        new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Value = projectMemberId },
        new SqlParameter("@ResponseDate", SqlDbType.DateTime) { Value = responseDate },
        new SqlParameter("@DurationInSecond", SqlDbType.Int) { Value = durationInSecond });
    }

    #endregion Create
  }
}
