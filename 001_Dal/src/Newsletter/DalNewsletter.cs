using System;
using System.Data;
using System.Data.SqlClient;
using Entities;
using galrovex;

namespace Dal.Newsletter
{
    /// <summary>
    /// Static data access for newsletters, digests and notification recipients.
    /// </summary>
    public static class DalNewsletter
    {
        #region Create

        /// <summary>
        /// Create in database
        /// </summary>
        /// <param name="pActionId">identifier of action</param>
        /// <param name="pPeriodicity">sending period of newsletter</param>
        /// <param name="pPeriodValue">period value</param>       
        /// <param name="pPeriodDate">period date</param>
        /// <param name="pIsNewsLetter">true if it is a newsletter</param>
        /// <param name="pIsActive">true if it should automaticly send</param>
        /// <param name="pLastGenerate">date of last generation</param>
        public static int Create(int pActionId, int pPeriodValue, string pPeriodicity, DateTime pPeriodDate, bool pIsNewsLetter, bool pIsActive, DateTime pLastGenerate)
        {
            int newId = -1;
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            var cmd = new SqlCommand("NewsLetterCreate", tp.Connection)
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.Add(new SqlParameter("@ActionId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@PeriodValue", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@Periodicity", SqlDbType.NVarChar, 10));
            cmd.Parameters.Add(new SqlParameter("@IsNewsLetter", SqlDbType.Bit));
            cmd.Parameters.Add(new SqlParameter("@PeriodDate", SqlDbType.DateTime));
            cmd.Parameters.Add(new SqlParameter("@IsActive", SqlDbType.Bit));

            // DateTime.MaxValue means "no last generation". The parameter is then left out
            // entirely, so the procedure's default applies.
            if (pLastGenerate != DateTime.MaxValue)
            {
                cmd.Parameters.Add(new SqlParameter("@LastGenerate", SqlDbType.DateTime));
            }

            // The procedure returns the new newsletter id through this output parameter.
            var myParameter = new SqlParameter("@NewsLetterId", SqlDbType.Int)
            {
                Direction = ParameterDirection.Output
            };
            cmd.Parameters.Add(myParameter);

            cmd.Parameters["@ActionId"].Value = pActionId;
            cmd.Parameters["@PeriodValue"].Value = pPeriodValue;
            cmd.Parameters["@Periodicity"].Value = pPeriodicity;
            cmd.Parameters["@IsNewsLetter"].Value = pIsNewsLetter ? 1 : 0;
            cmd.Parameters["@PeriodDate"].Value = pPeriodDate;
            cmd.Parameters["@IsActive"].Value = pIsActive ? 1 : 0;
            // Must match the check above, because setting a value on a parameter that was never
            // added throws.
            if (pLastGenerate != DateTime.MaxValue)
            {
                cmd.Parameters["@LastGenerate"].Value = pLastGenerate;
            }

            // Any exception leaves newId at -1.
            try
            {
                cmd.ExecuteNonQuery();
                newId = int.Parse(cmd.Parameters["@NewsLetterId"].Value.ToString());
            }
            catch (Exception )
            {
            }
            tp.CloseConnection();

            return newId;
        }

        /// <summary>
        /// Creates a planning entry for a newsletter with fixed label, description and type. Unlike
        /// Create, it has no catch, so exceptions reach the caller.
        /// </summary>
        public static int GetNewsLetterPlannification(int pObjectId, int pAuthorId, int pProjectId)
        {
            const string label = "NewsLetter Plannification";
            const string description = "NewsLetter Plannification description";
            // "NewsLetter" is exactly 10 characters, the full width of @ObjectType.
            const string type = "NewsLetter";

            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            var cmd = new SqlCommand("EMP_GetNLPlannification", tp.Connection)
                                   {
                                       CommandType = CommandType.StoredProcedure,
                                       Parameters =
                                       {
                                           new SqlParameter("@Label", SqlDbType.NVarChar, 120),
                                           new SqlParameter("@Descr", SqlDbType.NVarChar, 255),
                                           new SqlParameter("@ObjectId", SqlDbType.Int),
                                           new SqlParameter("@ObjectType", SqlDbType.NVarChar, 10),
                                           new SqlParameter("@AuthorId", SqlDbType.Int),
                                           new SqlParameter("@ProjectId", SqlDbType.Int),
                                           new SqlParameter("@IsSystem", SqlDbType.Bit)
                                       }
                                   };


            var myParameter = new SqlParameter("@PlannificationId", SqlDbType.Int)
            {
                Direction = ParameterDirection.Output
            };
            cmd.Parameters.Add(myParameter);

            cmd.Parameters["@Label"].Value = label;
            cmd.Parameters["@Descr"].Value = description;
            cmd.Parameters["@ObjectType"].Value = type;
            cmd.Parameters["@ObjectId"].Value = pObjectId;
            cmd.Parameters["@AuthorId"].Value = pAuthorId;
            cmd.Parameters["@ProjectId"].Value = pProjectId;
            // Entries created here are never marked as system entries.
            cmd.Parameters["@IsSystem"].Value = 0;
            cmd.ExecuteNonQuery();

            // A null output would make int.Parse throw, so a non-null id is expected from the
            // procedure.
            int plannificationId = int.Parse(cmd.Parameters["@PlannificationId"].Value.ToString());

            tp.CloseConnection();

            return plannificationId;
        }

        #endregion Create

        #region Load

        /// <summary>
        /// Load the selected newsletter
        /// </summary>
        /// <param name="pNewsLetterId">identifier</param>
        public static DataSet Load(int pNewsLetterId, bool bBaseLoad)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            string query = "EXEC dbo.NewsLetterGetInfo @NewsLetterId=" + pNewsLetterId;
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Load newsletter from its external id
        /// </summary>
        /// <param name="extId">external identifier</param>
        public static DataSet LoadByExtId(string extId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            string query = "EXEC dbo.NewsLetterGetByExtId @ExtId=" + Utils.txt2sql(extId);
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Load the selected newsletter by the action
        /// </summary>
        /// <param name="pActionId">identifier</param>
        public static DataSet LoadByActionId(int pActionId)
        {
            // The using block disposes the connection when returning or on an exception.
            using (SQLConn tp = new SQLConn())
            {
                string query = "EXEC dbo.NewsLetterGetInfoByActionId @ActionId=" + pActionId;
                return tp.FillDataSet(query);
            }


        }
        #endregion Load
        #region Delete
        /// <summary>
        /// Delete the selected newsletter
        /// </summary>
        /// <param name="newsletterId">identifier</param>
        public static int Delete(int newsletterId)
        {
            using (SQLConn tp = new SQLConn())
            {
                string query = "EXEC dbo.NewsLetterDelete @NewsLetterId=" + newsletterId;
                tp.ExecuteNonQuery(query);
                // Always returns 1; the procedure's row count is not read.
                return 1;
            }
        }
        #endregion Delete
        #region Update

        /// <summary>
        /// Update datas in database
        /// </summary>
        /// <param name="periodicity">sending period of newsletter</param>
        /// <param name="periodValue">period value</param>       
        /// <param name="periodDate">period date</param>
        /// <param name="isActive">true if it should automaticly send</param>
        /// <param name="lastGenerate">date of last generation</param>
        /// <param name="newsletterId">identifier</param>
        public static int Update(int actionId, string periodicity, int periodValue, DateTime periodDate, bool isActive, DateTime lastGenerate, string extId, int newsletterId)
        {
            // DateTime.MinValue is stored as NULL. Create uses MaxValue as its "no value" marker
            // instead. Dates are sent as text in yyyyMMdd HH:mm format, so seconds are dropped.
            string query = "UPDATE dbo.NewsLetter SET " +
                " action_id =" + actionId +
                ", Periodicity =" + Utils.txt2sql(periodicity) +
                ", PeriodValue = " + periodValue +
                ", PeriodDate = " + (periodDate != DateTime.MinValue ? Utils.txt2sql(periodDate.ToString("yyyyMMdd HH:mm")) : "NULL") +
                ", IsActive = " + (isActive ? "1" : "0") +
                ", LastGenerate = " + (lastGenerate != DateTime.MinValue ? Utils.txt2sql(lastGenerate.ToString("yyyyMMdd HH:mm")) : "NULL") +
                ", ext_id =" + Utils.txt2sql(extId) +
                " WHERE NewsLetter_id = " + newsletterId;

            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            tp.ExecuteNonQuery(query);

            tp.CloseConnection();

            return 1;
        }

        #endregion Update

        /// <summary>
        /// Load news (only ID and title) to publish for EmailSystem
        /// </summary>
        public static DataSet NewsGetForEmailSystem()
        {
            using (SQLConn tp = new SQLConn())
            {
                string query = "EXEC dbo.NewsLetterGetForEmailSystem";
                return tp.FillDataSet(query);
            }
        }

        /// <summary>
        /// Get info on the digest
        /// </summary>
        /// <param name="pDigestId">Digest identifier</param>
        public static DataSet DigestGetInfo(int pDigestId)
        {
            using (SQLConn tp = new SQLConn())
            {
                string query = "EXEC dbo.digestGetInfo @DigestId=" + pDigestId;
                return tp.FillDataSet(query);
            }
        }

        /// <summary>
        /// Create a subject digest
        /// </summary>
        /// <param name="pProjectId">project in which we add digest</param>
        /// <param name="pPeriod">period value : 1 day, 2 week or 3 month period</param>
        /// <param name="pAsMessage">true if the project member will receive digest in message</param>
        public static int DigestCreate(int pProjectId, string pPeriod, bool pAsMessage)
        {
            // The initial -1 is always replaced: by the new id, or by -11 on an exception.
            int newId = -1;
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            SqlCommand cmd = new SqlCommand("projectCreateDigest", tp.Connection)
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            // The period code is a fixed two-character value.
            cmd.Parameters.Add(new SqlParameter("@Period", SqlDbType.Char, 2));
            cmd.Parameters.Add(new SqlParameter("@AsMessage", SqlDbType.Bit));
            SqlParameter myParameter = new SqlParameter("@DigestId", SqlDbType.Int)
            {
                Direction = ParameterDirection.Output
            };
            cmd.Parameters.Add(myParameter);

            cmd.Parameters["@ProjectId"].Value = pProjectId;
            cmd.Parameters["@Period"].Value = pPeriod;
            cmd.Parameters["@AsMessage"].Value = pAsMessage;
            try
            {
                cmd.ExecuteNonQuery();
                newId = int.Parse(cmd.Parameters["@DigestId"].Value.ToString());
            }
            catch (Exception)
            {
                // Digest creation reports failure as -11, like survey creation.
                newId = -11;
            }
            tp.CloseConnection();

            return newId;
        }


        /// <summary>
        /// Update a digest
        /// </summary>
        /// <param name="period">period</param>
        /// <param name="asMessage">asMessage</param>
        /// <param name="digestId">identifier</param>
        public static int DigestUpdate(string period, bool asMessage, int digestId)
        {
            string query = "UPDATE dbo.Digest SET " +
                " period_id = " + Utils.txt2sql(period) +
                ", as_message = " + (asMessage ? "1" : "0") +
                " WHERE digest_id = " + digestId;

            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            tp.ExecuteNonQuery(query);

            tp.CloseConnection();
            return 1;
        }

        /// <summary>
        /// Update send date of digest
        /// </summary>
        /// <param name="digestId">identifier</param>
        public static void DigestUpdateSendDate(int digestId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // Uses the database server's clock, not the application's.
            string query = "UPDATE dbo.Digest SET sdate = GETDATE() WHERE digest_id = " + digestId;
            tp.ExecuteNonQuery(query);

            tp.CloseConnection();
        }

        /// <summary>
        /// Get the list of possible values for digest period
        /// </summary>
        /// <returns>dataset containing list of periods</returns>
        public static DataSet GetDigestPeriodDS()
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // Returns one label column per language, ordered by period id.
            DataSet ds = tp.FillDataSet("SELECT period_id, label_en, label_fr, label_es, label_nl FROM dbo.DigestPeriod ORDER BY period_id");

            tp.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Get Datas for create digest digest
        /// </summary>
        /// <param name="digestId">identifier of the digest we need</param>
        /// <param name="count">the max row count of data will be read (if the number of data is greater, it will be splited)</param>
        public static DataSet GetDigestContent(int digestId, int count)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // @RowCount caps the rows returned per call.
            string query = "EXEC dbo.digestGetContent @DigestId = " + digestId + ", @RowCount=" + count;
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Get the e-mail for all requiered recipients
        /// </summary>
        /// <param name="projectId">project identifier</param>
        /// <returns>datatable containing the email adresses</returns>
        public static DataSet GetNotificationEmails(int projectId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // Reads the table-valued function, one email per row.
            string query = "SELECT email FROM dbo.GetNotificationEmails(" + projectId + ")";
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }
        /// <summary>
        /// Get the e-mail for all requiered recipients
        /// </summary>
        /// <param name="projectId">project identifier</param>
        /// <returns>datatable containing the email adresses</returns>
        public static DataSet GetAll(int projectId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();
            // Runs the same query as GetNotificationEmails.
            string query = "SELECT email FROM dbo.GetNotificationEmails(" + projectId + ")";
            DataSet ds = tp.FillDataSet(query);
            tp.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Request the database to retrieve the tree structure
        /// </summary>
        /// <param name="projectId">project identifier</param>
        /// <returns>dataset containing the newsletter tree</returns>
        public static DataSet GetNewsLetterTree(int projectId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();
            string query = "EXEC dbo.projectGetNewsLetterTree @ProjectId=" + projectId;
            DataSet ds = tp.FillDataSet(query);
            tp.CloseConnection();

            return ds;
        }
    }
}
