/*
 * Data access for quizzes and their questions. It also pushes quiz settings onto the per-bean rows
 * in SPOC_Bean_Quiz_Param. Create returns an id through an output parameter; Update and
 * UpdateDefaultParamsOfBeans build UPDATE text; the other methods run stored procedures and return
 * their DataSet. GetBeansUsingQuiz lists the beans that reference a quiz, and each of those beans
 * can then be updated with UpdateDefaultParamsOfBeans.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Spoc
{
	public static class DalSpocQuiz
	{
		public static DataSet Load(int pQuizId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocQuizGetInfo @QuizId=" + pQuizId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		public static int Create(int pProjectId, int pAuthorId, string pTitle)
		{
			SQLConn SQLcn = new SQLConn();
			SQLcn.OpenConnection();

			SqlCommand cmd = new SqlCommand("projectAddQuiz", SQLcn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;
			
			cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
			cmd.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
			SqlParameter objOutputParam = new SqlParameter("@QuizId", SqlDbType.Int);
			objOutputParam.Direction = ParameterDirection.Output;
			cmd.Parameters.Add(objOutputParam);

			cmd.Parameters["@ProjectId"].Value = pProjectId;
			cmd.Parameters["@AuthorId"].Value = pAuthorId;

			int nRetour = -1;

			try
			{
				cmd.ExecuteNonQuery();

				nRetour = int.Parse(cmd.Parameters["@QuizId"].Value.ToString());
			}
			catch (Exception ) { nRetour = -11; }

			SQLcn.CloseConnection();

			return nRetour;
		}

		/// <summary>
		/// Rewrites a SPOC_Quiz row from the flags, score, author and spoc id, and always returns
		/// 1. The title must be non-null and is cut to 255 characters.
		/// </summary>
		public static int Update(string title, string description, string results, DateTime creationDate, bool randomSortQuestions, bool randomSortAnswers, bool preventUnanswered, bool disableScore, bool disableRanking, bool perQuestionResponseMessaging, bool perQuestionResponseAnswers, bool completionResponseMessaging, bool displayQuestionCount, bool displayQuestionNumber, int minCompletionScore, int authorId, int? numberOfQuestions, int spocId, int quizId)
		{
			// description, results and numberOfQuestions are optional: null leaves each column as
			// it is, and a value adds a SET fragment beginning with a comma.
			string requete = "";
			if (description != null)
			{
				requete += ", description = " + Utils.txt2sql(description, true);
			}

			if (results != null)
			{
				requete += ", results = " + Utils.txt2sql(results, true);
			}
			if (numberOfQuestions != null)
			{
				requete += ", numberOfQuestions = " + Utils.txt2sql(numberOfQuestions + "", true);
			}

			// The optional fragments are appended after spoc_id, so they must already be built
			// when requete is reassigned here. A MinValue creationDate writes GETDATE().
			requete = "UPDATE dbo.SPOC_Quiz SET " +
					 " title = N" + Utils.txt2sql(title.Substring(0, Math.Min(255,title.Length))) +
					 ", cdate = " + ((creationDate != DateTime.MinValue) ? Utils.txt2sql(creationDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()") +
					 ", randomSortQuestions = " + (randomSortQuestions ? "1" : "0") +
					 ", randomSortAnswers = " + (randomSortAnswers ? "1" : "0") +
					 ", preventUnanswered = " + (preventUnanswered ? "1" : "0") +
					 ", disableScore = " + (disableScore ? "1" : "0") +
					 ", disableRanking = " + (disableRanking ? "1" : "0") +
					 ", perQuestionResponseMessaging = " + (perQuestionResponseMessaging ? "1" : "0") +
					 ", perQuestionResponseAnswers = " + (perQuestionResponseAnswers ? "1" : "0") +
					 ", completionResponseMessaging = " + (completionResponseMessaging ? "1" : "0") +
					 ", displayQuestionCount = " + (displayQuestionCount ? "1" : "0") +
					 ", displayQuestionNumber = " + (displayQuestionNumber ? "1" : "0") +
					 ", MinCompletionScore = " + minCompletionScore +
					 ", author_id = " + authorId + ", spoc_id = " + spocId + requete +
					 " WHERE quiz_id = " + quizId;

			SQLConn cn = new SQLConn();
			cn.OpenConnection();
			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();

			return 1;
		}

		/// <summary>
		/// Removes the quiz through quizDrop and returns 1.
		/// </summary>
		public static int Delete(int quizId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string requete = "EXEC dbo.quizDrop @QuizId=" + quizId;

			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();

			return 1;
		}

		/// <summary>
		/// Returns the questions linked to the quiz.
		/// </summary>
		public static DataSet GetQuestions(int quizId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocQuizGetQuestions @QuizId=" + quizId;

			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Links an existing question to the quiz and returns whatever spocQuizAddQuestion selects.
		/// </summary>
		public static DataSet AddQuestion(int nQuestionId, int quizId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocQuizAddQuestion @QuizId=" + quizId + ", @QuestionId = " + nQuestionId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Unlinks a question from the quiz and returns the procedure's result set.
		/// </summary>
		public static DataSet DropQuestion(int nQuestionId, int quizId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocQuizDropQuestion @QuizId=" + quizId + ", @QuestionId = " + nQuestionId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Lists the beans that reference the quiz; a caller can use it to find the beanId values
		/// for UpdateDefaultParamsOfBeans.
		/// </summary>
		public static DataSet GetBeansUsingQuiz(int quizId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocQuizGetBeans @QuizId=" + quizId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Overwrites the quiz parameters of one bean and returns 1. Unlike SetDefaultParams it
		/// only updates, so a bean with no SPOC_Bean_Quiz_Param row is left without one.
		/// </summary>
		public static int UpdateDefaultParamsOfBeans(string results, bool randomSortQuestions, bool randomSortAnswers, bool preventUnanswered, bool disableScore, bool disableRanking, bool perQuestionResponseMessaging, bool perQuestionResponseAnswers, bool completionResponseMessaging, bool displayQuestionCount, bool displayQuestionNumber, int minCompletionScore, int? numberOfQuestions, int beanId)
		{
			// A null results is stored as "Fin". A null numberOfQuestions gives an empty string
			// from ToString before it is passed to Utils.txt2sql.
			string requete = "UPDATE dbo.SPOC_Bean_Quiz_Param SET " +
							" randomSortAnswers=" + (randomSortAnswers ? "1" : "0") +
							", randomSortQuestions=" + (randomSortQuestions ? "1" : "0") +
							", completionResponseMessaging=" + (completionResponseMessaging ? "1" : "0") +
							", disableRanking=" + (disableRanking ? "1" : "0") +
							", disableScore=" + (disableScore ? "1" : "0") +
							", displayQuestionCount=" + (displayQuestionCount ? "1" : "0") +
							", displayQuestionNumber=" + (displayQuestionNumber ? "1" : "0") +
							", perQuestionResponseAnswers=" + (perQuestionResponseAnswers ? "1" : "0") +
							", perQuestionResponseMessaging=" + (perQuestionResponseMessaging ? "1" : "0") +
							", preventUnanswered=" + (preventUnanswered ? "1" : "0") +
							", MinCompletionScore=" + minCompletionScore +
							", results=" + Utils.txt2sql(results ?? "Fin") +
							", numberOfQuestions=" + Utils.txt2sql(numberOfQuestions.ToString(), true) +
							" WHERE bean_id = " + beanId;

			SQLConn cn = new SQLConn();
			cn.OpenConnection();
			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();

			return 1;
		}
	}
}
