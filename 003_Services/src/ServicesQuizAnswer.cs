using Dal.Spoc;
using Entities;

namespace Services
{
    /// <summary>
    /// Service facade over DalQuiz for quiz answers.
    /// </summary>
    public static class ServicesQuizAnswer
    {
        public static EntityQuizAnswer Get(int pAnswerId)
        {
            var mapper = new Mapper<EntityQuizAnswer>();
            var ds = DalQuiz.LoadQuizAnswer(pAnswerId);
            return mapper.MapRow(ds);
        }
        /// <summary>
        /// Crée la réponse
        /// </summary>
        /// <param name="questionId"></param>
        /// <returns></returns>
        public static EntityQuizAnswer Create(int questionId)
        {
            EntityQuizAnswer answer = null;
            var result = DalQuiz.CreateQuizAnswer(questionId);

            if (result > 0)
            {
                answer = Get(result);
            }
            return answer;
        }

        /// <summary>
        /// Met à jour les informations d'une réponse
        /// </summary>
        /// <param name="answer">Réponse à modifier</param>
        public static void Update(EntityQuizAnswer answer)
        {
            // The trailing AnswerId identifies the row; the other values overwrite its stored
            // fields.
            DalQuiz.UpdateQuizAnswer(answer.Label, answer.CreationDate, answer.Correct,answer.QuestionId,answer.AnswerId);

        }
    }
}
