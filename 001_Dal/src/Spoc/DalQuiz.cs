/*
 * Reads, creates, updates and deletes quiz questions and answers, and links questions to quizzes
 * in the database. Each method opens its own SQLConn, runs one statement and closes it, so no
 * connection or state is shared between calls. Loads and deletes build an EXEC string. Creates use
 * a stored-procedure SqlCommand and read the new id from an output parameter. Updates build an
 * UPDATE statement on SPOC_Quiz_Answer or SPOC_Quiz_Question. The create procedures receive only
 * the parent id, or the author and title, so the other columns are written afterwards by the
 * Update methods using the returned id.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using galrovex;
using Entities;

namespace Dal.Spoc
{
    public static class DalQuiz
    {
        /// <summary>
        /// Returns whatever tables dbo.spocQuizAnswerGetInfo produces for the answer id, which is
        /// formatted straight into the EXEC text.
        /// </summary>
        public static DataSet LoadQuizAnswer(int pAnswerId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.spocQuizAnswerGetInfo @AnswerId=" + pAnswerId.ToString();
            System.Data.DataSet lDataSet = conn.FillDataSet(request);
            conn.CloseConnection();
            return lDataSet;
        }

        public static int CreateQuizAnswer(int pQuestionId)
        {
            // Open the connection
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            // Create the command
            SqlCommand cmdAdd = new SqlCommand("quizAnswerAdd", conn.Connection);

            // The stored procedure quizAnswerAdd is used
            cmdAdd.CommandType = CommandType.StoredProcedure;

            // Add the parameters
            cmdAdd.Parameters.Add(new SqlParameter("@QuestionId", SqlDbType.Int));

            // Add and specify output parameter AnswerId
            SqlParameter param2 = new SqlParameter("@AnswerId", SqlDbType.Int);
            param2.Direction = ParameterDirection.Output;
            cmdAdd.Parameters.Add(param2);

            // Specify the parameter values and execute the stored procedure
            cmdAdd.Parameters["@QuestionId"].Value = pQuestionId;
            int answerId = -1;
            try
            {
                cmdAdd.ExecuteNonQuery();
                // The output value is filled only after ExecuteNonQuery; a DBNull value turns into
                // an empty string that int.Parse rejects, so that case also lands in the catch and
                // yields -11.
                answerId = int.Parse(cmdAdd.Parameters["@AnswerId"].Value.ToString());
            }
            catch (Exception)
            {
                answerId = -11;
            }
            // Reached on both success and failure because the exception is swallowed above, so the
            // connection is closed either way.
            conn.CloseConnection();
            return answerId;
        }

        /// <summary>
        /// Overwrites every editable column of the answer row. label must not be null and is cut to
        /// its first 255 characters, so a 300-character label is stored as its first 255.
        /// </summary>
        public static int UpdateQuizAnswer(string label, DateTime creationDate, bool correct, int questionId, int answerId)
        {
            // A creationDate of DateTime.MinValue means no date was given, and the server's
            // GETDATE() is stored instead; any other value is sent as text in yyyyMMdd HH:mm form,
            // which drops the seconds.
            string req = "UPDATE dbo.SPOC_Quiz_Answer SET "
                + " label = N" + Utils.txt2sql(label.Substring(0, Math.Min(255, label.Length)))
                + ", cdate = " + ((creationDate != DateTime.MinValue) ? Utils.txt2sql(creationDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()")
                + ", correct = " + ((correct != false) ? "1" : "0")
                + ", question_id = " + questionId.ToString()
                + " WHERE answer_id = " + answerId.ToString();


            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(req);
            conn.CloseConnection();
            // Always returns 1, whatever number of rows the statement touched.
            return 1;
        }

        public static int DeleteQuizAnswer(int answerId, int questionId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.quizAnswerDrop @AnswerId=" + answerId.ToString() + ", @QuestionId=" + questionId.ToString();
            conn.ExecuteNonQuery(request);
            conn.CloseConnection();
            return 1;
        }

        public static DataSet LoadQuizQuestion(int pQuestionId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.spocQuizQuestionGetInfo @QuestionId=" + pQuestionId.ToString();
            System.Data.DataSet lDataSet = conn.FillDataSet(request);
            conn.CloseConnection();
            return lDataSet;
        }

        public static int CreateQuizQuestion(int pAuthorId, string pLabel)
        {
            // Open the connection
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            // Create the command
            SqlCommand cmdAdd = new SqlCommand("quizQuestionAdd", conn.Connection);

            // The stored procedure quizQuestionAdd is used
            cmdAdd.CommandType = CommandType.StoredProcedure;

            // Add the parameters
            cmdAdd.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
            cmdAdd.Parameters.Add(new SqlParameter("@Title", SqlDbType.NVarChar));

            // Add and specify output parameter QuestionId
            SqlParameter param2 = new SqlParameter("@QuestionId", SqlDbType.Int);
            param2.Direction = ParameterDirection.Output;
            cmdAdd.Parameters.Add(param2);

            // Specify the parameter values and execute the stored procedure
            cmdAdd.Parameters["@AuthorId"].Value = pAuthorId;
            cmdAdd.Parameters["@Title"].Value = pLabel;
            int questionId = -1;
            try
            {
                cmdAdd.ExecuteNonQuery();
                questionId = int.Parse(cmdAdd.Parameters["@QuestionId"].Value.ToString());
            }
            catch (Exception)
            {
                questionId = -11;
            }
            conn.CloseConnection();
            return questionId;
        }

        /// <summary>
        /// Unlike UpdateQuizAnswer, the text fields are optional. A null label, correctMessage or
        /// incorrectMessage leaves that column out of the SET list, so its stored value is kept,
        /// while cdate, select_any, force_checkbox and author_id are always written.
        /// </summary>
        public static int UpdateQuizQuestion(string label, string correctMessage, DateTime creationDate, string incorrectMessage, bool selectAny, bool forceCheckBox, int authorId, int questionId)
        {
            // Each piece starts with a comma because it is appended after author_id in the SET
            // list below.
            string additionalFields = "";
            if (label != null)
            {
                // label is cut to 255 characters as for answers; the two messages are passed
                // whole.
                additionalFields += ", label = N" + Utils.txt2sql(label.Substring(0, Math.Min(255, label.Length)));
            }
            if (correctMessage != null)
            {
                additionalFields += ", correct_message = " + Utils.txt2sql(correctMessage, true);
            }
            if (incorrectMessage != null)
            {
                additionalFields += ", incorrect_message = " + Utils.txt2sql(incorrectMessage, true);
            }
            
            // Example: with both messages and label null, selectAny and forceCheckBox false,
            // authorId 5 and questionId 9, this gives SET cdate = GETDATE(), select_any = 0,
            // force_checkbox = 0, author_id = 5 WHERE question_id = 9.
            string req = "UPDATE dbo.SPOC_Quiz_Question SET "
                + " cdate = " + ((creationDate != DateTime.MinValue) ? Utils.txt2sql(creationDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()")
                + ", select_any = " + ((selectAny != false) ? "1" : "0")
                + ", force_checkbox = " + ((forceCheckBox != false) ? "1" : "0")
                + ", author_id = " + authorId.ToString()
                + additionalFields
                + " WHERE question_id = " + questionId.ToString();

            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(req);
            conn.CloseConnection();
            return 1;
        }

        /// <summary>
        /// Drops the question through its stored procedure, passing the quiz id alongside, and
        /// returns 1 whatever happens in the database.
        /// </summary>
        public static int DeleteQuizQuestion(int questionID, int quizId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.quizQuesitionDrop @QuestionId=" + questionID.ToString() + ", @QuizId=" + quizId.ToString();
            conn.ExecuteNonQuery(request);
            conn.CloseConnection();
            return 1;
        }

        /// <summary>
        /// Links an existing question to a quiz. ret keeps -1 on success and becomes -11 only when
        /// the call throws, so -1 here is the success value, not an error.
        /// </summary>
        public static int AddQuestionToQuiz(int pQuizId, int pQuestionId)
        {
            int ret = -1;
            // Open the connection
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            // Create the command
            SqlCommand cmdAdd = new SqlCommand("spocAddQuestion", conn.Connection);
            // The stored procedure spocAddQuestion is used
            cmdAdd.CommandType = CommandType.StoredProcedure;
            // Add the parameters
            cmdAdd.Parameters.Add(new SqlParameter("@Quiz", SqlDbType.Int));
            cmdAdd.Parameters.Add(new SqlParameter("@QuestionId", SqlDbType.Int));
            // Specify the parameter values and execute the stored procedure
            cmdAdd.Parameters["@Quiz"].Value = pQuizId;
            cmdAdd.Parameters["@QuestionId"].Value = pQuestionId;
            try
            {
                cmdAdd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                ret = -11;
            }
            conn.CloseConnection();
            return ret;
        }

        /// <summary>
        /// Returns the answer rows for one question as produced by dbo.spocQuizGetAnswers.
        /// </summary>
        public static DataSet GetAnswers(int questionId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.spocQuizGetAnswers @QuestionId=" + questionId.ToString();
            System.Data.DataSet lDataSet = conn.FillDataSet(request);
            conn.CloseConnection();
            return lDataSet;
        }
        
    }
}
