using System.Collections.Generic;
using Dal.Spoc;
using Entities;

namespace Services
{
    /// <summary>
    /// Service facade over DalQuiz for quiz questions and their link to quizzes.
    /// </summary>
    public static class ServicesQuizQuestion
    {
        public static EntityQuizQuestion Get(int pQuestionId)
        {
            var mapper = new Mapper<EntityQuizQuestion>();
            var ds = DalQuiz.LoadQuizQuestion(pQuestionId);
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// Crée la question
        /// </summary>
        /// <param name="authorId">Id de l'auteur</param>
        /// <param name="label">Libellé de la question</param>
        /// <returns></returns>
        public static EntityQuizQuestion Create(int authorId, string label)
        {
            EntityQuizQuestion question = null;
            var result = 1;
            if (!string.IsNullOrEmpty(label))
            {
                label = label.Trim();
            }

            result = DalQuiz.CreateQuizQuestion(authorId, label);
            if (result <= 0) return question;
            question = Get(result);
            // The trimmed label is set again and written back with Update, so the stored row
            // carries it.
            question.Label = label;
            Update(question);

            return question;
        }

        /// <summary>
        /// Met à jour la question
        /// </summary>
        /// <param name="quizQuestion">question à mettre à jour</param>
        public static int Update(EntityQuizQuestion quizQuestion)
        {
            return DalQuiz.UpdateQuizQuestion(
                quizQuestion.Label, quizQuestion.CorrectMessage, quizQuestion.CreationDate,
                quizQuestion.IncorrectMessage, quizQuestion.SelectAny, quizQuestion.ForceCheckBox,
                quizQuestion.AuthorId, quizQuestion.QuestionId);
        }

        /// <summary>
        /// Lie la question sur le quiz
        /// </summary>
        /// <param name="pQuizId">Id du quiz</param>
        /// <param name="pQuestionId">Id de la question</param>
        /// <returns></returns>
        public static int AddQuestionToQuiz(int pQuizId, int pQuestionId)
        {
            // The guard never returns early because result starts at 1, so the DAL insert always
            // runs.
            var result = 1;
            if (!(result > 0)) return result;
            result = DalQuiz.AddQuestionToQuiz(pQuizId, pQuestionId);

            return result;
        }

        /// <summary>
        /// Lists the answers attached to the question.
        /// </summary>
        public static List<EntityQuizAnswer> GetAnswers(int questionId)
        {
            var mapper = new Mapper<EntityQuizAnswer>();
            var ds = DalQuiz.GetAnswers(questionId);

            return mapper.MapList(ds);
        }
    }
}
