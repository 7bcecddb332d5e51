/*
 * Loads a quiz row into inherited entity properties, creates quizzes with preset options, writes
 * options back, links questions to the quiz and renders the quiz as JSON for a player. Update
 * sends the in-memory properties, so an instance should be loaded before it is changed and saved.
 * Otherwise fields not yet read would be written back at their defaults. GenerateJSON and
 * UpdateDefaultParamsOfBeans read fresh data through other objects rather than relying only on
 * this instance's state. Create chains DalSpocQuiz.Create, Load and Update in that order.
 */
using System;
using System.Data;

using Dal.Spoc;
using galrovex;

namespace spoc
{
    public class SpocQuiz : Entities.EntitySpocQuiz
    {

        #region Constructor

        /// <summary>
        /// Constructeur vide
        /// </summary>
        public SpocQuiz()
        {

        }// public SpocQuiz()


        /// <summary>
        /// Constructeur avec chargement des informations
        /// </summary>
        /// <param name="pQuizId"></param>
        public SpocQuiz(int pQuizId)
        {
            // Any exception from Load is swallowed, so a failed load yields a partly filled object
            // (QuizId may already be set) with no signal to the caller.
            try
            {
                this.Load(pQuizId);
            }
            catch (Exception)
            {

            }

        }// public SpocQuiz(int pQuizId)



        #endregion


        #region Methodes




        /// <summary>
        /// charge une Quiz depuis la base
        /// </summary>
        /// <param name="pQuizId"></param>
        /// <returns></returns>
        public new int Load(int pQuizId)
        {
            // QuizId is set before the query, so even when no row comes back the object keeps this
            // id, and a later Update or Delete targets it.
            QuizId = pQuizId;

            DataSet oDSInfo = DalSpocQuiz.Load(pQuizId);

            // When the data set is not valid, no property is touched and the method still returns
            // 1, so the return value does not distinguish a found quiz from a missing one.
            if (Utils.IsDataSetValid(oDSInfo))
            {
                // Title goes through Nvl, so a null column becomes an empty string. The columns
                // below are assigned only when non-null, so a null there leaves the property at
                // its previous value.
                Title = (string)Utils.Nvl(oDSInfo.Tables["Result"].Rows[0]["title"], "");
                if (oDSInfo.Tables["Result"].Rows[0]["description"] != DBNull.Value)
                    Description = (string)Utils.Nvl(oDSInfo.Tables["Result"].Rows[0]["description"], "");

                if (oDSInfo.Tables["Result"].Rows[0]["results"] != DBNull.Value)
                    Results = (string)Utils.Nvl(oDSInfo.Tables["Result"].Rows[0]["results"], "");

                if (oDSInfo.Tables["Result"].Rows[0]["author_id"] != DBNull.Value)
                    AuthorId = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["author_id"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["numberOfQuestions"] != DBNull.Value)
                    NumberOfQuestions = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["numberOfQuestions"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                    ProjectId = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["project_id"].ToString());

                // The flag is parsed from the column's string form: a boolean column gives "True"
                // or "False", which Boolean.Parse accepts. Any other text throws.
                if (oDSInfo.Tables["Result"].Rows[0]["randomSortQuestions"] != DBNull.Value)
                    RandomSortQuestions = Boolean.Parse(oDSInfo.Tables["Result"].Rows[0]["randomSortQuestions"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["randomSortAnswers"] != DBNull.Value)
                    RandomSortAnswers = Boolean.Parse(oDSInfo.Tables["Result"].Rows[0]["randomSortAnswers"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["preventUnanswered"] != DBNull.Value)
                    PreventUnanswered = Boolean.Parse(oDSInfo.Tables["Result"].Rows[0]["preventUnanswered"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["disableScore"] != DBNull.Value)
                    DisableScore = Boolean.Parse(oDSInfo.Tables["Result"].Rows[0]["disableScore"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["disableRanking"] != DBNull.Value)
                    DisableRanking = Boolean.Parse(oDSInfo.Tables["Result"].Rows[0]["disableRanking"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["perQuestionResponseMessaging"] != DBNull.Value)
                    PerQuestionResponseMessaging = Boolean.Parse(oDSInfo.Tables["Result"].Rows[0]["perQuestionResponseMessaging"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["perQuestionResponseAnswers"] != DBNull.Value)
                    PerQuestionResponseAnswers = Boolean.Parse(oDSInfo.Tables["Result"].Rows[0]["perQuestionResponseAnswers"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["completionResponseMessaging"] != DBNull.Value)
                    CompletionResponseMessaging = Boolean.Parse(oDSInfo.Tables["Result"].Rows[0]["completionResponseMessaging"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["displayQuestionCount"] != DBNull.Value)
                    DisplayQuestionCount = Boolean.Parse(oDSInfo.Tables["Result"].Rows[0]["displayQuestionCount"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["displayQuestionNumber"] != DBNull.Value)
                    DisplayQuestionNumber = Boolean.Parse(oDSInfo.Tables["Result"].Rows[0]["displayQuestionNumber"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(oDSInfo.Tables["Result"].Rows[0]["cdate"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["mdate"] != DBNull.Value)
                    ModificationDate = DateTime.Parse(oDSInfo.Tables["Result"].Rows[0]["mdate"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["MinCompletionScore"] != DBNull.Value)
                    MinCompletionScore = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["MinCompletionScore"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["spoc_id"] != DBNull.Value)
                    SpocId = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["spoc_id"].ToString());                
            }

            return 1;
        }

        /// <summary>
        /// Crée un SpocQuiz 
        /// </summary>
        /// <param name="pProjectId"></param>
        /// <param name="pAuthorId"></param>
        /// <param name="pTitle"></param>
        /// <returns></returns>
        public int Create(int pProjectId, int pAuthorId, string pTitle)
        {
            int nResult = 1;
            // The trimmed copy decides whether the title is blank and is the value finally stored.
            // A null pTitle throws here before anything is written.
            string tmpTitle = pTitle.Trim();

            if (tmpTitle == "")
            {
                nResult = -1;
            }

            // Création du quiz
            if (nResult > 0)
            {
                // The untrimmed title is sent on insert. A positive result is the new quiz id, and
                // the trimmed title replaces the untrimmed one through the Update below.
                nResult = DalSpocQuiz.Create(pProjectId, pAuthorId, pTitle);

                if (nResult > 0)
                {
                    // Loading the new row first fills creation date, author, spoc and the other
                    // columns. Without it, the Update below would overwrite them with the empty
                    // instance's values.
                    Load(nResult);

                    Title = tmpTitle;

                    // Every new quiz starts with these options switched on. NumberOfQuestions is
                    // cleared to null, and all of them are persisted by the Update call.
                    this.RandomSortQuestions = true;
                    this.RandomSortAnswers = true;
                    this.PreventUnanswered = true;
                    this.DisableRanking = true;
                    this.CompletionResponseMessaging = true;
                    this.DisplayQuestionCount = true;
                    this.NumberOfQuestions = null;
                    this.Update();
                }
            }

            // Returns -1 for a blank or whitespace title, otherwise whatever DalSpocQuiz.Create
            // returned, which is the new id when positive.
            return (nResult);
        }

        /// <summary>
        /// Mise à jour d'un BeanQuiz
        /// </summary>
        /// <returns></returns>
        public int Update()
        {
            // Arguments are positional and must stay in the DAL's parameter order, with QuizId
            // last to identify the row. ProjectId and ModificationDate are not sent, so changes to
            // them here are not saved.
            return DalSpocQuiz.Update(base.Title, base.Description, base.Results, base.CreationDate, base.RandomSortQuestions, base.RandomSortAnswers, base.PreventUnanswered, base.DisableScore, base.DisableRanking, base.PerQuestionResponseMessaging, base.PerQuestionResponseAnswers, base.CompletionResponseMessaging, base.DisplayQuestionCount, base.DisplayQuestionNumber, base.MinCompletionScore, base.AuthorId, base.NumberOfQuestions, base.SpocId, base.QuizId);
        }

        /// <summary>
        /// Suppression
        /// </summary>
        /// <returns></returns>
        public int Delete()
        {
            // Suppression de la base
            return DalSpocQuiz.Delete(QuizId);
        }

        /// <summary>
        /// Retourne la liste des questions d'un quiz
        /// </summary>
        /// <returns></returns>
        public DataSet GetQuestions()
        {
            return DalSpocQuiz.GetQuestions(QuizId);
        }

        /// <summary>
        /// Ajoute une question  un quiz
        /// </summary>
        /// <param name="nQuestionId"></param>
        /// <returns></returns>
        public DataSet AddQuestion(int nQuestionId)
        {
            // The question id comes first and the quiz id second, matching the DAL call's
            // parameter order.
            return DalSpocQuiz.AddQuestion(nQuestionId, QuizId);
        }

        /// <summary>
        /// Retirer une question  un quiz
        /// </summary>
        /// <param name="nQuestionId"></param>
        /// <returns></returns>
        public DataSet DropQuestion(int nQuestionId)
        {
            // Same argument order as AddQuestion: question id, then this quiz's id.
            return DalSpocQuiz.DropQuestion(nQuestionId, QuizId);
        }

        /// <summary>
        /// Retourne le QUIZ au format json à injecter dans le player
        /// </summary>
        /// <returns></returns>
        public string GenerateJSON()
        {
            // The result has the shape {info:{name, main, results, level1..level5}, questions:[{q,
            // a:[{option, correct}], correct, incorrect}]}.
            Newtonsoft.Json.Linq.JObject MainObject = new Newtonsoft.Json.Linq.JObject();
            Newtonsoft.Json.Linq.JObject Info = new Newtonsoft.Json.Linq.JObject();
            Newtonsoft.Json.Linq.JArray Questions = new Newtonsoft.Json.Linq.JArray();

            Info.Add("name",Title);
            Info.Add("main", Description);
            Info.Add("results", Results);
            // The five level labels are fixed text, identical for every quiz, not read from the
            // database.
            Info.Add("level1", "Pro-level");
            Info.Add("level2", "Good-level");
            Info.Add("level3", "Mid-level");
            Info.Add("level4", "Weak-level");
            Info.Add("level5", "Bad-level");

            // Each question row is reloaded as a QuizQuestion, and each of its answers as a
            // QuizAnswer. For example, 10 questions with 4 answers each cost 1 + 10 + 10 + 40
            // loads.
            foreach (DataRow dr in GetQuestions().Tables["result"].Rows)
            {
                QuizQuestion q = new QuizQuestion(Convert.ToInt32(dr["question_id"]));
                Newtonsoft.Json.Linq.JObject QuestionObject = new Newtonsoft.Json.Linq.JObject();
                // The question text gets an HTML span appended saying "Choix multiple" when
                // SelectAny is true and "Choix unique" otherwise, so the "q" value carries markup.
                QuestionObject.Add("q", q.Label + (q.SelectAny ? " <br/><span style=\"font-weight: normal;font-size: 13px;padding-left: 33px;\">Choix multiple</span>" : " <br/><span style=\"font-weight: normal;font-size: 13px;padding-left: 33px;\">Choix unique</span>"));
                // rtn refers to the same object as QuestionObject; it is not a copy, so the
                // properties added below land on the question object itself.
                Newtonsoft.Json.Linq.JObject rtn = QuestionObject;
                Newtonsoft.Json.Linq.JArray AnswersArray = new Newtonsoft.Json.Linq.JArray();

                foreach (DataRow dr2 in q.GetAnswers().Tables["result"].Rows)
                {
                    QuizAnswer a = new QuizAnswer(Convert.ToInt32(dr2["answer_id"]));
                    Newtonsoft.Json.Linq.JObject AnswerObject = new Newtonsoft.Json.Linq.JObject();

                    AnswerObject.Add("option", a.Label);
                    AnswerObject.Add("correct", a.Correct);
                    Newtonsoft.Json.Linq.JObject rtn2 = AnswerObject;

                    AnswersArray.Add(rtn2);

                }

                // Answers are added after "q", so each question's JSON keys appear in the order q,
                // a, correct, incorrect.
                rtn.Add("a", AnswersArray);
                rtn.Add("correct", q.CorrectMessage);
                rtn.Add("incorrect", q.IncorrectMessage);
                Questions.Add(rtn);
            }

            MainObject.Add("info", Info);
            MainObject.Add("questions", Questions);

            // JObject.ToString produces indented JSON text.
            return MainObject.ToString();
        }

        /// <summary>
        /// Retourne les beans utilisant le quiz
        /// </summary>
        /// <returns></returns>
        public DataSet GetBeansUsingQuiz()
        {
            return DalSpocQuiz.GetBeansUsingQuiz(QuizId);
        }

        /// <summary>
        /// Met à jour les paramètres par défaut du quiz dans un bean
        /// </summary>
        /// <returns></returns>
        public int UpdateDefaultParamsOfBeans(int pBeanId)
        {
            // The quiz is reloaded from the database, so beans receive the stored settings rather
            // than any unsaved changes on this instance.
            SpocQuiz q = new SpocQuiz(this.QuizId);

            // Copies the quiz's result text, sorting, display and scoring options, minimum score
            // and question count onto bean pBeanId. Title, description and author are not passed.
            return DalSpocQuiz.UpdateDefaultParamsOfBeans(
                q.Results,
                q.RandomSortQuestions,
                q.RandomSortAnswers,
                q.PreventUnanswered,
                q.DisableScore,
                q.DisableRanking,
                q.PerQuestionResponseMessaging,
                q.PerQuestionResponseAnswers,
                q.CompletionResponseMessaging,
                q.DisplayQuestionCount,
                q.DisplayQuestionNumber,
                q.MinCompletionScore,
                q.NumberOfQuestions,
                pBeanId);
        }
        #endregion
    }
}
