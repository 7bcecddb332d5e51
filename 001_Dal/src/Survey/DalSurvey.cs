#region Using Directives

using System;
using System.Data;
using System.Data.SqlClient;

using galrovex;

#endregion Using Directives

namespace Dal.Survey
{
    /// <summary>
    /// Static data access for surveys, their choices and votes. Every method opens and closes its
    /// own connection.
    /// </summary>
    public static class DalSurvey
    {
        #region Load

        /// <summary>
        /// Load datas from database
        /// </summary>
        /// <param name="pSurveyId">identifier</param>
        public static DataSet Load(int pSurveyId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // The survey id is concatenated as an integer into the EXEC text.
            string query = "EXEC dbo.surveyGetInfo @SurveyId=" + pSurveyId;
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }

        #endregion Load

        #region Create

        /// <summary>
        /// Create a subject survey
        /// </summary>
        /// <param name="pProjectId">project in which we add survey</param>
        public static int Create(int pProjectId)
        {
            // The initial -1 is always overwritten: success gives the procedure's id and an
            // exception gives -11.
            int newId = -1;
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            SqlCommand cmd = new SqlCommand("projectCreateSurvey", tp.Connection)
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            SqlParameter myParameter = new SqlParameter("@SurveyId", SqlDbType.Int)
            {
                Direction = ParameterDirection.Output
            };
            cmd.Parameters.Add(myParameter);

            cmd.Parameters["@ProjectId"].Value = pProjectId;
            try
            {
                cmd.ExecuteNonQuery();
                newId = int.Parse(cmd.Parameters["@SurveyId"].Value.ToString());
            }
            catch (Exception)
            {
                // Failure is signalled with -11 here, not the -1 used by the template and
                // newsletter creators. Callers must test for this value.
                newId = -11;
            }
            tp.CloseConnection();

            return newId;
        }

        #endregion Create

        #region Update

        /// <summary>
        /// Update datas in database
        /// </summary>
        public static int Update(bool isClosed, int surveyId)
        {
            // The flag is written as a 1 or 0 literal. The return value is always 1, whatever the
            // row count.
            string query = "UPDATE dbo.Survey SET " +
                " isclosed = " + (isClosed ? "1" : "0") +
                " WHERE survey_id = " + surveyId;

            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            tp.ExecuteNonQuery(query);

            tp.CloseConnection();

            return 1;
        }

        #endregion Update

        #region LinkTo

        /// <summary>
        /// Link the survey to an other object (document, task, forum, ...)
        /// </summary>
        /// <param name="pObjectType">class name description of the linked object</param>
        /// <param name="pObjectId">identifier of the linked object</param>
        public static void LinkTo(string pObjectType, int pObjectId, int surveyId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // The object type is lowercased before storing. A null pObjectType throws before the
            // statement is built.
            string query = "EXEC dbo.surveyLinkTo @SurveyId=" + surveyId + ", @ObjectType=" + Utils.txt2sql(pObjectType.ToLower()) +
                ", @ObjectId=" + pObjectId;
            tp.ExecuteNonQuery(query);

            tp.CloseConnection();
        }

        #endregion LinkTo

        #region Delete

        /// <summary>
        /// Delete the selected survey
        /// </summary>
        /// <param name="surveyId">identifier</param>
        public static void Delete(int surveyId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            string query = "EXEC dbo.surveyDelete @SurveyId=" + surveyId;
            tp.ExecuteNonQuery(query);

            tp.CloseConnection();
        }

        #endregion Delete

        #region Choices

        /// <summary>
        /// Get list of choice
        /// </summary>
        /// <param name="surveyId">identifier</param>
        /// <returns>dataset of choices</returns>
        public static DataSet GetChoices(int surveyId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            string query = "EXEC dbo.surveyGetChoices @SurveyId=" + surveyId;
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Add the selected choice
        /// </summary>
        /// <param name="surveyId">identifier</param>
        public static void AddChoice(string pLabel, int surveyId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // The N prefix keeps non-ASCII characters in the label.
            string query = "EXEC dbo.surveyAddChoice @SurveyId=" + surveyId + ", @Label=N" + Utils.txt2sql(pLabel);
            tp.ExecuteNonQuery(query);

            tp.CloseConnection();
        }
        #endregion

        #region Votes
        /// <summary>
        /// Add a vote
        /// </summary>
        /// <param name="pProjectMemberId">identifier of project member that vote</param>
        /// <param name="pChoiceId">identifier of choice</param>
        public static void AddVote(int pProjectMemberId, int pChoiceId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // The member id goes to @PmId and the choice id to @ChoiceId. The survey is not
            // passed; it comes from the choice.
            string query = "EXEC dbo.surveyVote @PmId=" + pProjectMemberId + ", @ChoiceId=" + pChoiceId;
            tp.ExecuteNonQuery(query);

            tp.CloseConnection();
        }

        /// <summary>
        /// Remove a vote
        /// </summary>
        /// <param name="pProjectMemberId">identifier of project member</param>
        /// <param name="surveyId">identifier of survey</param>
        public static void CancelVote(int pProjectMemberId, int surveyId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // The vote is identified by survey and member, not by choice.
            string query = "EXEC dbo.surveyCancelVote @SurveyId=" + surveyId + ", @PMId=" + pProjectMemberId;
            tp.ExecuteNonQuery(query);

            tp.CloseConnection();
        }

        /// <summary>
        /// Get the vote of the user in the selected survey (empty if not voted)
        /// </summary>
        /// <param name="pProjectMemberId">identifier of project member</param>
        /// <param name="surveyId">identifier of survey</param>
        /// <returns>dataset of votes</returns>
        public static DataSet GetVote(int pProjectMemberId, int surveyId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // An empty result means the member has not voted in this survey.
            string query = "EXEC dbo.surveyGetVote @SurveyId=" + surveyId + ", @PMId=" + pProjectMemberId;
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }
        #endregion
    }
}
