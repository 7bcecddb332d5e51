/*
 * Maps one quiz question row between DalQuiz and the entity fields, and also links questions to
 * quizzes and lists their answers. Load reads the first row of the "Result" table into the fields
 * and skips null columns. Create validates the label, inserts a row, loads it and writes the
 * trimmed label back through Update. Update, Delete, AddQuestionToQuiz and GetAnswers forward the
 * current ids and fields to DalQuiz.
 */
using System;
using System.Data;

using Dal.Spoc;
using Entities;
using galrovex;

namespace spoc
{
    public class QuizQuestion : EntityQuizQuestion
    {
        //constructors
        public QuizQuestion()
        {

        }

        public QuizQuestion(int pQuestionId)
        {
            try
            {
                Load(pQuestionId);
            }
            catch (Exception)
            {
                // A failed load leaves QuestionId at 0 rather than at the requested id.
                QuestionId = 0;
            }
        }

        //functional methods
        public int Load(int pQuestionId)
        {
            QuestionId = pQuestionId;
            DataSet res = DalQuiz.LoadQuizQuestion(pQuestionId);
            if (Utils.IsDataSetValid(res))
            {
                // Label is set whenever the data set is valid, so a null label column becomes an
                // empty string.
                Label = (string)Utils.Nvl(res.Tables["Result"].Rows[0]["label"], "");
                if (res.Tables["Result"].Rows[0]["correct_message"] != DBNull.Value)
                    CorrectMessage = (string)Utils.Nvl(res.Tables["Result"].Rows[0]["correct_message"], "");
                if (res.Tables["Result"].Rows[0]["incorrect_message"] != DBNull.Value)
                    IncorrectMessage = (string)Utils.Nvl(res.Tables["Result"].Rows[0]["incorrect_message"], "");
                if (res.Tables["Result"].Rows[0]["author_id"] != DBNull.Value)
                    AuthorId = int.Parse(res.Tables["Result"].Rows[0]["author_id"].ToString());
                if (res.Tables["Result"].Rows[0]["select_any"] != DBNull.Value)
                    SelectAny = bool.Parse(res.Tables["Result"].Rows[0]["select_any"].ToString());
                if (res.Tables["Result"].Rows[0]["force_checkbox"] != DBNull.Value)
                    ForceCheckBox = bool.Parse(res.Tables["Result"].Rows[0]["force_checkbox"].ToString());
                if (res.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(res.Tables["Result"].Rows[0]["cdate"].ToString());
                if (res.Tables["Result"].Rows[0]["mdate"] != DBNull.Value)
                    ModificationDate = DateTime.Parse(res.Tables["Result"].Rows[0]["mdate"].ToString());
            }
            // Returns 1 whether or not a row was found.
            return 1;
        }

        public int Create(int pAuthorId, string pLabel)
        {
            int res = 1;
            // A null pLabel throws here, and a label of only spaces, such as "  ", trims to empty
            // and returns -1 without touching the database.
            string vLabel = pLabel.Trim();

            if (vLabel == "")
                res = -1;

            if (res > 0)
            {
                // The untrimmed pLabel goes to the insert, and the Update below then stores the
                // trimmed vLabel over it.
                res = DalQuiz.CreateQuizQuestion(pAuthorId, pLabel);
                if (res > 0)
                {
                    Load(res);
                    this.Label = vLabel;
                    Update();
                }
            }
            return res;
        }

        public int Update()
        {
            return DalQuiz.UpdateQuizQuestion(Label, CorrectMessage, CreationDate, IncorrectMessage, SelectAny, ForceCheckBox, AuthorId, QuestionId);
        }

        public int Delete()
        {
            return DalQuiz.DeleteQuizQuestion(QuestionId, QuizId);
        }

        public int AddQuestionToQuiz(int pQuizId, int pQuestionId)
        {
            int res = 1;
            if (res > 0)
            {
                // Links the given pQuestionId, not this instance's QuestionId, and returns the
                // data layer's result unchanged.
                res = DalQuiz.AddQuestionToQuiz(pQuizId, pQuestionId);
            }
            return res;
        }

        public DataSet GetAnswers()
        {
            return DalQuiz.GetAnswers(QuestionId);
        }

    }
}
