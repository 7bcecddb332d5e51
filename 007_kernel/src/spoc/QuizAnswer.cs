/*
 * Maps one quiz answer row between the DalQuiz data layer and the entity fields. Load fills the
 * fields from the first row of the "Result" table. Create inserts a row for a question, then loads
 * it and saves it again. Update and Delete pass the current fields back, keyed by AnswerId.
 */
using System;
using System.Data;

using Dal.Spoc;
using Entities;
using galrovex;

namespace spoc
{
    public class QuizAnswer : EntityQuizAnswer
    {
        //constructors
        public QuizAnswer()
        {

        }

        public QuizAnswer(int pAnswerId)
        {
            try
            {
                // Any exception is swallowed here, and AnswerId already holds pAnswerId because
                // Load sets it before querying.
                Load(pAnswerId);
            }
            catch (Exception)
            {

            }
        }

        //functional methods
        public int Load(int pAnswerId)
        {
            AnswerId = pAnswerId;
            DataSet res = DalQuiz.LoadQuizAnswer(pAnswerId);
            // When the data set is not valid, no field other than AnswerId changes, and the method
            // still returns 1.
            if (Utils.IsDataSetValid(res))
            {
                Label = (string)Utils.Nvl(res.Tables["Result"].Rows[0]["label"], "");
                if (res.Tables["Result"].Rows[0]["question_id"] != DBNull.Value)
                    QuestionId = int.Parse(res.Tables["Result"].Rows[0]["question_id"].ToString());
                if (res.Tables["Result"].Rows[0]["correct"] != DBNull.Value)
                    Correct = bool.Parse(res.Tables["Result"].Rows[0]["correct"].ToString());
                if (res.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(res.Tables["Result"].Rows[0]["cdate"].ToString());
                if (res.Tables["Result"].Rows[0]["mdate"] != DBNull.Value)
                    ModificationDate = DateTime.Parse(res.Tables["Result"].Rows[0]["mdate"].ToString());
            }
            return 1;
        }

        public int Create(int pQuestionId)
        {
            int res = DalQuiz.CreateQuizAnswer(pQuestionId);
            if (res > 0)
            {
                // Load runs before Update so that Update writes back the values the database
                // assigned, while any Label or Correct set beforehand are kept.
                var label = Label;
                var correct = Correct;
                Load(res);
                // Label falls back to the loaded value only when it was null, while Correct is
                // restored as it was before Load.
                Label = label ?? Label;
                Correct = correct;
                Update();
            }
            // Returns the id from CreateQuizAnswer, and a value of zero or less means nothing was
            // loaded or updated.
            return res;
        }

        public int Update()
        {
            return DalQuiz.UpdateQuizAnswer(Label, CreationDate, Correct, QuestionId, AnswerId);
        }

        public int Delete()
        {
            return DalQuiz.DeleteQuizAnswer(AnswerId, QuestionId);
        }
    }
}
