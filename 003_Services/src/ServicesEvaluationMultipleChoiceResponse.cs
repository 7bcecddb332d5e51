/*
 * Records and reads multiple-choice answers: each record ties a question response to one picked
 * choice. Create writes through DalEvaluationMultipleChoiceResponse, and reads are mapped to
 * EntityMultipleChoiceResponse.
 */
using System.Collections.Generic;
using Entities;
using Dal;

namespace Services
{
    public static class ServicesEvaluationMultipleChoiceResponse
    {
        public static int Create(EntityMultipleChoiceResponse multipleChoiceResponse)
        {
            return DalEvaluationMultipleChoiceResponse.Create(multipleChoiceResponse.EvaluationQuestionResponseId, multipleChoiceResponse.ChoiceId);
        }
        
        /// <summary>
        /// Returns the stored record for one choice in one response. ServicesQuestion treats a null
        /// result as that choice not being selected.
        /// </summary>
        public static EntityMultipleChoiceResponse GetByResponseIdAndChoiceId(int responseId, int choiceId)
        {
            Mapper<EntityMultipleChoiceResponse> mapper = new Mapper<EntityMultipleChoiceResponse>();
            var dataSet = DalEvaluationMultipleChoiceResponse.GetByResponseIdAndChoiceId(responseId, choiceId);

            return  mapper.MapRow(dataSet);
        }

        /// <summary>
        /// Returns all choice records of the response, one per selected choice.
        /// </summary>
        public static List<EntityMultipleChoiceResponse> GetByResponseId(int responseId)
        {
            Mapper<EntityMultipleChoiceResponse> mapper = new Mapper<EntityMultipleChoiceResponse>();
            var dataSet = DalEvaluationMultipleChoiceResponse.GetByResponseId(responseId);

            return mapper.MapList(dataSet);
        }
    }
}
