/*
 * Writes and reads a single answer to one question within a project member's response. The answer
 * holds free text or a selected scale value, and all access goes through
 * Dal.DalEvaluationQuestionResponse.
 */
using Entities;

namespace Services
{
    public static class ServicesEvaluationQuestionResponse
    {
        #region public

        /// <summary>
        /// Sends the parent response id, the question id, the text answer and the selected scale
        /// value in one call, and returns the DAL's integer.
        /// </summary>
        public static int Create(EntityQuestionResponse questionResponse)
        {
            return Dal.DalEvaluationQuestionResponse.Create(questionResponse.EvaluationProjectMemberResponseId
                                                        , questionResponse.QuestionId
                                                        , questionResponse.TextAnswer
                                                        , questionResponse.SelectedScal
                                                     );
        }

        /// <summary>
        /// ServicesQuestion reads TextAnswer, SelectedScal and Id of this result with
        /// null-conditional access, so a missing answer becomes null there.
        /// </summary>
        public static EntityQuestionResponse GetByResponseIdAndQuestionId(int responseId, int questionId)
        {
            Mapper<EntityQuestionResponse> mapper = new Mapper<EntityQuestionResponse>();
            var dataSet = Dal.DalEvaluationQuestionResponse.GetByResponseIdAndQuestionId(responseId, questionId);
            return mapper.MapRow(dataSet);
        }        
        #endregion
    }
}
