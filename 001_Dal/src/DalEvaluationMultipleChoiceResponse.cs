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
      return DalProcedure.GetDataSet("EvaluationMultipleChoiceResponseGetByResponseId",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = responseId });
    }

    public static DataSet GetByResponseIdAndChoiceId(int responseId, int choiceId)
    {
      return DalProcedure.GetDataSet("EvaluationMultipleChoiceResponseGetByResponseIdAndChoiceId",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = responseId },
        new SqlParameter("@ChoiceId", SqlDbType.Int) { Value = choiceId });
    }

    #endregion Get

    #region Create

    public static int Create(int evaluationQuestionResponseId, int choiceId)
    {
      return DalProcedure.CreateWithId("EvaluationMultipleChoiceResponseCreate",
        new SqlParameter("@ResponseId", SqlDbType.Int) { Value = evaluationQuestionResponseId },
        new SqlParameter("@ChoiceId", SqlDbType.Int) { Value = choiceId });
    }

    #endregion Create
  }
}
