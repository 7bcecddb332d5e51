/*
 * Service for SPOC quizzes over DalSpocQuiz, aliased as SpocDal. Get maps a quiz row without
 * caching, Update writes every quiz field, and GetQuestions maps the quiz's question rows. Create
 * inserts a quiz and immediately saves it again with default display options.
 */
using Dal;
using kernel;
using galrovex;
using System;
using System.Collections.Generic;
using System.Data;
using SpocDal = Dal.Spoc.DalSpocQuiz;
using Entities;

namespace Services
{
    public static class ServicesSpocQuiz
    {
        public static EntitySpocQuiz Get(int quizId)
        {
            Mapper<EntitySpocQuiz> map = new Mapper<EntitySpocQuiz>();
            DataSet ds = SpocDal.Load(quizId);

            return map.MapRow(ds);
        }

        public static EntitySpocQuiz Create(int projectId, int authorId, string title)
        {
            int quizId = 1;
            EntitySpocQuiz quiz = null;
            if (!string.IsNullOrEmpty(title))
            {
                title = title.Trim();
            }
            if (quizId > 0)
            {
                // The result is null when the DAL gives no positive id.
                quizId = SpocDal.Create(projectId, authorId, title);
                if (quizId > 0)
                {
                    quiz = Get(quizId);
                    quiz.Title = title;
                    // New quizzes start with shuffled questions and answers, unanswered questions
                    // blocked, ranking off, completion messaging and question count shown, and
                    // NumberOfQuestions null; other flags keep the values loaded from the new row.
                    quiz.RandomSortQuestions = true;
                    quiz.RandomSortAnswers = true;
                    quiz.PreventUnanswered = true;
                    quiz.DisableRanking = true;
                    quiz.CompletionResponseMessaging = true;
                    quiz.DisplayQuestionCount = true;
                    quiz.NumberOfQuestions = null;
                    ServicesSpocQuiz.Update(quiz);
                }
            }
            return quiz;
        }

        public static void Update(EntitySpocQuiz quiz)
        {
            // Every field is written, so callers should load the quiz with Get and change it
            // before calling this.
            SpocDal.Update(quiz.Title, quiz.Description, quiz.Results, quiz.CreationDate, quiz.RandomSortQuestions,
                quiz.RandomSortAnswers, quiz.PreventUnanswered, quiz.DisableScore, quiz.DisableRanking,
                quiz.PerQuestionResponseMessaging, quiz.PerQuestionResponseAnswers, quiz.CompletionResponseMessaging,
                quiz.DisplayQuestionCount, quiz.DisplayQuestionNumber, quiz.MinCompletionScore, quiz.AuthorId,
                quiz.NumberOfQuestions, quiz.SpocId, quiz.QuizId);
        }

        public static List<EntityQuizQuestion> GetQuestions(int quizId)
        {
            Mapper<EntityQuizQuestion> map = new Mapper<EntityQuizQuestion>();
            DataSet ds = SpocDal.GetQuestions(quizId);

            return map.MapList(ds);
        }
    }
}
