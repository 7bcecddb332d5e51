/*
 * Reads, rewrites and deletes one survey choice row by its choice_id, with each method opening its
 * own SQLConn, running one statement built as query text, and closing the connection. Load returns
 * the DataSet from surveyChoiceGetInfo, while Update and Delete send their SQL through
 * ExecuteNonQuery.
 */
#region Using Directives

using System;
using System.Data;

using galrovex;

#endregion Using Directives

namespace Dal.Survey
{
    public static class DalSurveyChoice
    {
        #region Load

        /// <summary>
        /// Load datas from database
        /// </summary>
        /// <param name="pChoiceId">identifier</param>
        public static DataSet Load(int pChoiceId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            string query = "EXEC dbo.surveyChoiceGetInfo @ChoiceId=" + pChoiceId;
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }

        #endregion Load

        #region Update

        /// <summary>
        /// Update datas in database
        /// </summary>
        public static int Update(string label, int sortOrder, int choiceId)
        {
            // The label is cut to its first 500 characters, so a 620-character label is stored as
            // 500. A null label throws on Length before any connection opens. The N prefix makes
            // the literal Unicode.
            string query = "UPDATE dbo.SurveyChoice SET " +
                " label = N" + Utils.txt2sql(label.Substring(0, Math.Min(500, label.Length))) +
                ", sortorder = " + sortOrder +
                " WHERE choice_id = " + choiceId;

            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            tp.ExecuteNonQuery(query);

            tp.CloseConnection();
            // Returns 1 whatever ExecuteNonQuery reports, so a choiceId that matches no row still
            // gives 1.
            return 1;
        }

        #endregion Update

        #region Delete

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="choiceId">identifier</param>
        public static void Delete(int choiceId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            string query = "EXEC dbo.surveyChoiceDelete @ChoiceId=" + choiceId;
            tp.ExecuteNonQuery(query);

            tp.CloseConnection();
        }

        #endregion Delete
    }
}
