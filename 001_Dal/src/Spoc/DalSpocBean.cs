/*
 * Data access for SPOC beans. Each method opens its own SQLConn, runs one batch and closes that
 * connection, so calls share no connection or state and can be made in any order. Read methods
 * return the DataSet filled by FillDataSet. Most write methods either execute a stored procedure
 * or build UPDATE text from their arguments, and return a fixed 1. Create is the exception: it
 * binds typed SqlCommand parameters and reads the new bean id back from an output parameter. A
 * bean's quiz settings in SPOC_Bean_Quiz_Param are written by the two custom-param procedures or
 * by the SetDefaultParams upsert.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Spoc
{
	public static class DalSpocBean
	{
		/// <summary>
		/// Returns the bean's rows from spocBeanGetInfo; the id is appended as a plain integer
		/// literal.
		/// </summary>
		public static DataSet Load(int pBeanId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocBeanGetInfo @BeanId=" + pBeanId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		public static int Create(int pSectionId, int pAuthorId, string pTitle)
		{
			SQLConn SQLcn = new SQLConn();
			SQLcn.OpenConnection();

			SqlCommand cmd = new SqlCommand("spocSectionAddBean", SQLcn.Connection);
			cmd.CommandType = CommandType.StoredProcedure; //set cmd to execute the stored procedure

			cmd.Parameters.Add(new SqlParameter("@SectionId", SqlDbType.Int));
			cmd.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
			SqlParameter objOutputParam = new SqlParameter("@BeanId", SqlDbType.Int);
			objOutputParam.Direction = ParameterDirection.Output;
			cmd.Parameters.Add(objOutputParam);

			cmd.Parameters["@SectionId"].Value = pSectionId;
			cmd.Parameters["@AuthorId"].Value = pAuthorId;

			// This -1 is overwritten on every path: with the parsed id on success, or with -11 in
			// the catch.
			int nRetour = -1;

			try
			{
				cmd.ExecuteNonQuery();			// Execution de la procedure stockee

				// Output parameters are only filled after ExecuteNonQuery returns. A DBNull output
				// turns into an empty string here, int.Parse throws, and the method yields -11.
				nRetour = int.Parse(cmd.Parameters["@BeanId"].Value.ToString());
			}
			catch (Exception ) { nRetour = -11; }

			SQLcn.CloseConnection();

			return nRetour;
		}

		/// <summary>
		/// Asks spocBeanLinkToIdea to link a bean to the given idea; no result or id comes back to
		/// the caller.
		/// </summary>
		public static void CreateFromIdea(int pIdeaId)
		{
			string requete = "EXEC dbo.spocBeanLinkToIdea @IdeaId =" + pIdeaId;
			SQLConn cn = new SQLConn();
			cn.OpenConnection();
			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();
		}

		/// <summary>
		/// Rewrites a SPOC_bean row from every argument in one UPDATE and always returns 1, whether
		/// or not a row matched beanId. The title must not be null, because Substring is called on
		/// it; only the first 255 characters are kept, so a 300-character title is stored as its
		/// first 255.
		/// </summary>
		public static int Update(string title, string introduction, string illustration, DateTime creationDate, int authorId, int sectionId, int position, int ideaId, int duration, int quizId, bool customParameter, bool createdFromIdea, bool isSynchronous, bool isMission, bool displayCommunityLink, string validationNext, int beanId)
		{
			// Collects the optional SET fragments first, and they are spliced in just before
			// WHERE. A null argument leaves its column unchanged.
			string requete = "";
			if (introduction != null)
			{
				// A blank or whitespace-only introduction clears the column to NULL. Any other
				// text is written with the N prefix as a Unicode literal.
				requete += string.IsNullOrWhiteSpace(introduction) ? ", introduction = NULL" : ", introduction = N" + Utils.txt2sql(introduction, true);
			}
			
			if (validationNext != null)
			{
				// ValidationNext is cut to 255 characters the same way as the title.
				requete += ", ValidationNext = " + Utils.txt2sql(validationNext.Substring(0, Math.Min(255, validationNext.Length)));
			}

			if (illustration != null)
			{
				requete += ", illustration = " + Utils.txt2sql(illustration, true);
			}

			// requete is reassigned here and its previous contents are appended after
			// display_community_link. The optional fragments must therefore be built before this
			// statement. Each one starts with a comma, so they fit directly after the last fixed
			// column. DateTime.MinValue means "now" (GETDATE()); any other date is sent without
			// seconds. An ideaId, duration or quizId of 0 or below is stored as NULL.
			requete = "UPDATE dbo.SPOC_bean SET " +
					 " title = N" + Utils.txt2sql(title.Substring(0, Math.Min(255, title.Length))) + 
					 ", cdate = " + ((creationDate != DateTime.MinValue) ? Utils.txt2sql(creationDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()") +
					 ", author_id = " + authorId +
					 ", section_id = " + sectionId +
					 ", position = " + position +
					 ", idea_id = " + ((ideaId > 0) ? ideaId.ToString() : "NULL") + 
					 ", duration = " + ((duration > 0) ? duration.ToString() : "NULL") + 
					 ", quiz_id = " + ((quizId > 0) ? quizId.ToString() : "NULL")+
					 ", custom_parameter = " + (customParameter ? "1" : "0") +
					 ", created_from_idea = " + (createdFromIdea ? "1" : "0") +
					 ", is_synchronous = " + (isSynchronous ? "1" : "0") +
					 ", is_mission = " + (isMission ? "1" : "0") + 
					 ", display_community_link = " + (displayCommunityLink ? "1" : "0") + requete +
					 " WHERE bean_id = " + beanId;

			SQLConn cn = new SQLConn();
			cn.OpenConnection();
			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();

			// The constant 1 carries no row count.
			return 1;
		}

		/// <summary>
		/// Removes the bean through spocSectionDropBean, passing the member id along with the bean
		/// id, and always returns 1.
		/// </summary>
		public static int Delete(int DPMember_Id, int beanId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();
			string requete = "EXEC dbo.spocSectionDropBean @BeanId=" + beanId + ",@DPMemberId=" + DPMember_Id;
			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();
			return 1;
		}

		/// <summary>
		/// Records one member's result for a bean in a session: status, score, elapsed time,
		/// presence flag and comment. The two strings go through Utils.txt2sql; the flag is sent as
		/// 1 or 0.
		/// </summary>
		public static void UpdatePMStat(int pPMId, int pSessionId, string pStatus, int pScore, int pElapsedTime, bool pPresent, string pComment, int beanId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocBeanUpdatePMStats @BeanId=" + beanId + ", @PMId=" + pPMId + ", @SessionId=" + pSessionId +
				", @Status=" + Utils.txt2sql(pStatus) + ", @Score=" + pScore + ", @ElapsedTime=" + pElapsedTime + ", @Present=" + (pPresent ? "1" : "0") + ", @Comment=" + Utils.txt2sql(pComment);
			cn.ExecuteNonQuery(rq);
			cn.CloseConnection();
		}

		/// <summary>
		/// Reads the stats stored by UpdatePMStat for the same bean, member and session triple.
		/// </summary>
		public static DataSet GetPMStat(int pPMId, int pSessionId, int beanId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocBeanGetPMStats @BeanId=" + beanId + ", @PMId=" + pPMId + ", @SessionId=" + pSessionId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Returns the related items of a bean. Each item is managed one by one through
		/// DalSpocBeanRelated.
		/// </summary>
		public static DataSet GetRelateds(int beanId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocBeanGetRelateds @BeanId=" + beanId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Returns the activities of a bean. Each activity is managed one by one through
		/// DalSpocBeanActivity.
		/// </summary>
		public static DataSet GetActivities(int beanId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocBeanGetActivities @BeanId=" + beanId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Stores a bean's quiz settings through spocSetQuizCustomParam. sResults must not be null,
		/// because ToString is called on it. A NumberOfQuestions of 0 or less is sent as NULL.
		/// </summary>
		public static void SetQuizCustomParam(bool bRandomSortQuestion, bool btRandomSortAnswer, bool bPreventUnanswere, bool bDisableScore, bool bDisableRanking, bool bPerQuestionResponseMessaging, bool bPerQuestionResponseAnswer, bool bCompleteResponseMessaging, bool bDisplayQuestionCount, bool bDisplayQuestionNumber, int nMinScore, string sResults, int NumberOfQuestions, int beanId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocSetQuizCustomParam @BeanId=" + beanId + 
				", @RandomSortQuestion=" + (bRandomSortQuestion ? "1" : "0") + 
				", @RandomSortAnswers=" + (btRandomSortAnswer ? "1" : "0") + 
				", @CompletionResponseMessaging=" + (bCompleteResponseMessaging ? "1" : "0") + 
				", @DisableRanking= 1" +
				", @DisableScore=" + (bDisableScore ? "1" : "0") + 
				", @DisplayQuestionCount=" + (bDisplayQuestionCount ? "1" : "0") + 
				", @DisplayQuestionNumber=" + (bDisplayQuestionNumber ? "1" : "0") + 
				", @PerQuestionResponseAnswers=" + (bPerQuestionResponseAnswer ? "1" : "0") + 
				", @PerQuestionResponseMessaging=" + (bPerQuestionResponseMessaging ? "1" : "0") + 
				", @PreventUnanswered=" + (bPreventUnanswere ? "1" : "0") + 
				", @MinCompletionScore=" + nMinScore + 
				", @Results=" + Utils.txt2sql(sResults.ToString()) + 
				", @NumberOfQuestions=" + ((NumberOfQuestions > 0) ? NumberOfQuestions.ToString() : "NULL");

			// The result set, if any, is discarded; FillDataSet is only used to run the procedure.
			cn.FillDataSet(rq);
			cn.CloseConnection();
		}

		public static void UpdateQuizCustomParam(bool bRandomSortQuestion, bool btRandomSortAnswer, bool bPreventUnanswere, bool bDisableScore, bool bDisableRanking, bool bPerQuestionResponseMessaging, bool bPerQuestionResponseAnswer, bool bCompleteResponseMessaging, bool bDisplayQuestionCount, bool bDisplayQuestionNumber, int nMinScore, string sResults, int NumberOfQuestions, int beanId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocUpdateQuizCustomParam @BeanId=" + beanId +
				", @RandomSortQuestion=" + (bRandomSortQuestion ? "1" : "0") +
				", @RandomSortAnswers=" + (btRandomSortAnswer ? "1" : "0") +
				", @CompletionResponseMessaging=" + (bCompleteResponseMessaging ? "1" : "0") +
				", @DisableRanking= 1" +
				", @DisableScore=" + (bDisableScore ? "1" : "0") +
				", @DisplayQuestionCount=" + (bDisplayQuestionCount ? "1" : "0") +
				", @DisplayQuestionNumber=" + (bDisplayQuestionNumber ? "1" : "0") +
				", @PerQuestionResponseAnswers=" + (bPerQuestionResponseAnswer ? "1" : "0") +
				", @PerQuestionResponseMessaging=" + (bPerQuestionResponseMessaging ? "1" : "0") +
				", @PreventUnanswered=" + (bPreventUnanswere ? "1" : "0") +
				", @MinCompletionScore=" + nMinScore +
				", @Results=N" + Utils.txt2sql(sResults.ToString()) +
				", @NumberOfQuestions=" + ((NumberOfQuestions > 0) ? NumberOfQuestions.ToString() : "NULL");

			cn.FillDataSet(rq);
			cn.CloseConnection();
		}

		/// <summary>
		/// Returns the bean's custom quiz parameters as stored by the set/update procedures or by
		/// SetDefaultParams.
		/// </summary>
		public static DataSet GetCustomParam(int beanId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocBeanGetCustomParam @BeanId=" + beanId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Writes a bean's quiz parameters in a single batch. It inserts a row when none exists for
		/// beanId and otherwise updates the existing one, so repeated calls never create duplicate
		/// rows. It always returns 1.
		/// </summary>
		public static int SetDefaultParams(int pQuizId, int beanId, bool randomSortAnswers, bool randomSortQuestions, bool completionResponseMessaging, bool disableRanking, bool disableScore, bool displayQuestionCount, bool displayQuestionNumber, bool perQuestionResponseAnswers, bool perQuestionResponseMessaging, bool preventUnanswered, int minCompletionScore, string results, int? numberOfQuestions)
		{
			// Both branches share the same values. A null results becomes "Fin". A null
			// numberOfQuestions concatenates to an empty string before going to Utils.txt2sql.
			string requete = "IF NOT EXISTS(SELECT bean_id FROM dbo.SPOC_Bean_Quiz_Param WHERE bean_id = " + beanId + ")" +
							"INSERT INTO dbo.SPOC_Bean_Quiz_Param (bean_id,randomSortAnswers,randomSortQuestions,completionResponseMessaging,disableRanking,disableScore,displayQuestionCount,displayQuestionNumber,perQuestionResponseAnswers,perQuestionResponseMessaging,preventUnanswered,MinCompletionScore,results,numberOfQuestions)" +
								"VALUES (" + beanId + "," + (randomSortAnswers ? "1" : "0") + "," + (randomSortQuestions ? "1" : "0") + "," + (completionResponseMessaging ? "1" : "0") + "," + (disableRanking ? "1" : "0") + "," + (disableScore ? "1" : "0") + "," + (displayQuestionCount ? "1" : "0") + "," + (displayQuestionNumber ? "1" : "0") + "," + (perQuestionResponseAnswers ? "1" : "0") + "," + (perQuestionResponseMessaging ? "1" : "0") + "," + (preventUnanswered ? "1" : "0") + "," + minCompletionScore + "," + Utils.txt2sql(results ?? "Fin") + "," + Utils.txt2sql(numberOfQuestions + "", true) + ") " +
							"ELSE " +
							"UPDATE dbo.SPOC_Bean_Quiz_Param SET " +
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
							", numberOfQuestions=" + Utils.txt2sql(numberOfQuestions + "", true) +
							" WHERE bean_id = " + beanId;

			SQLConn cn = new SQLConn();
			cn.OpenConnection();
			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();
			return 1;
		}

		/// <summary>
		/// Looks up events through spocBeanGetEvent, keyed by an idea id rather than a bean id.
		/// </summary>
		public static DataSet GetLinkedEvents(int ideaId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocBeanGetEvent @Idea=" + ideaId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Looks up missions through spocBeanGetMission, keyed by an idea id.
		/// </summary>
		public static DataSet GetLinkedMissions(int ideaId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocBeanGetMission @Idea=" + ideaId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Takes no filter and returns whatever spocBeanGetAllMission yields.
		/// </summary>
		public static DataSet GetAllMissions()
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocBeanGetAllMission";
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}
	}
}
