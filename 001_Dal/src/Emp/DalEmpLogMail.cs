using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;


namespace Dal.Emp {
    public static class DalEmpLogMail {

        /// <summary>
        /// Save State Log Mail
        /// </summary>
        /// <param name="pActionId">
        /// int? pActionId : Id action (empty for AC server)
        /// int? pPlannificationId : Id plannification of action ()
        /// string? pSubject : Subject on mail (empty for AC server)
        /// string? pBody : Body message mail (empty for AC server)
        /// string? pUsermail : User's Mail are sent message.
        /// int? pProjectId : Id de projet</param>
        public static int Create(Int32 pActionId, Int32 pPlannificationId, string pSubject, string pBody, string pUsermail, Int32 pProjectId, int? sessionId = null) {
            // The outcomes are the new log id on success and -11 on any exception. The initial 1
            // is replaced on both paths.
            int id = 1;
            // The using block disposes the connection even when an exception escapes before
            // CloseConnection.
            using (var conn = new SQLConn()) {
                conn.OpenConnection();
                SqlCommand c = new SqlCommand("EMP_LogMailCreate", conn.Connection);
                c.CommandType = CommandType.StoredProcedure;
                c.Parameters.Add(new SqlParameter("@ActionId", SqlDbType.Int));
                c.Parameters.Add(new SqlParameter("@PlannificationId", SqlDbType.Int));
                c.Parameters.Add(new SqlParameter("@Subject", SqlDbType.NVarChar, 255));
                c.Parameters.Add(new SqlParameter("@Body", SqlDbType.NVarChar));
                // The size 50 limits the e-mail address. With an explicit size, a longer string is
                // truncated when the command is sent, so it does not cause an error.
                c.Parameters.Add(new SqlParameter("@UserMail", SqlDbType.NVarChar, 50));
                c.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
                c.Parameters.Add(new SqlParameter("@SessionId", SqlDbType.Int));
                SqlParameter ip = new SqlParameter("@Id", SqlDbType.Int);
                ip.Direction = ParameterDirection.Output;
                c.Parameters.Add(ip);
                c.Parameters["@ActionId"].Value = pActionId;
                c.Parameters["@PlannificationId"].Value = pPlannificationId;
                c.Parameters["@Subject"].Value = pSubject;
                c.Parameters["@Body"].Value = pBody;
                c.Parameters["@UserMail"].Value = pUsermail;
                c.Parameters["@ProjectId"].Value = pProjectId;
                // Without a session id, @SessionId goes with a null Value and is not sent, so the
                // procedure's default applies.
                if (sessionId != null) {
                    c.Parameters["@SessionId"].Value = (int)sessionId;
                }
                try {
                    c.ExecuteNonQuery();
                    id = int.Parse(c.Parameters["@Id"].Value.ToString());
                } catch (Exception) {
                    id = -11;
                }
                conn.CloseConnection();
                return id;
            }
        }

        /// <summary>
        /// Marque le mail comme envoyé
        /// </summary>
        public static int Update(String pMailId) {
            string trow = "";
            trow = "UPDATE dbo.EMP_LogMail SET "
        + " state = 1 "
        + "WHERE id = @MailId";
            var conn = new SQLConn();
            conn.OpenConnection();
            var c = new SqlCommand(trow, conn.Connection);
            // The mail id is compared as nvarchar against id, so SQL Server converts it. A
            // non-numeric string may make the update fail and throw to the caller.
            c.Parameters.Add(new SqlParameter("@MailId", SqlDbType.NVarChar) { Value = (object)pMailId ?? DBNull.Value });
            c.ExecuteNonQuery();
            conn.CloseConnection();
            return 1;
        }

        /// <summary>
        /// Liste les mail envoyés à l'utilisateur dans la config
        /// </summary>
        public static DataSet GetMailsSended(string pUsermail, int pActionId, int pPlannificationId, int pProjectId, int? pSessionId = null) {
            // On any error the exception is passed on to the caller, so a failure is not
            // mistaken for "no mail sent".
            DataSet ds = new DataSet();

            using (var conn = new SQLConn()) {
                conn.OpenConnection();
                SqlCommand c = new SqlCommand("EMP_LogMailGetSended", conn.Connection);
                c.CommandType = CommandType.StoredProcedure;
                // The types of these parameters are inferred from the .NET values, string to
                // nvarchar and int to int. @SessionId is added only when a session is given.
                c.Parameters.Add(new SqlParameter("@UserMail", pUsermail));
                c.Parameters.Add(new SqlParameter("@ActionId", pActionId));
                c.Parameters.Add(new SqlParameter("@PlannificationId", pPlannificationId));
                c.Parameters.Add(new SqlParameter("@ProjectId", pProjectId));
                if (pSessionId != null) {
                    c.Parameters.Add(new SqlParameter("@SessionId", pSessionId));
                }
                try {
                    var adap = new SqlDataAdapter();
                    adap.SelectCommand = c;
                    adap.Fill(ds);
                } catch (Exception) {
                    throw;
                }
                conn.CloseConnection();
                return ds;
            }
        }
        /// <summary>
        /// Liste les mail a envoyer
        /// </summary>
        public static DataSet GetMailsToSend() {
            // No OpenConnection call is made here, so FillDataSet has to open the connection
            // itself. Dispose then closes it.
            using (var conn = new SQLConn()) {
                string q = "EXEC dbo.EMP_LogMailGetToSend";
                return conn.FillDataSet(q);
            }
        }
        /// <summary>
        /// Renvoi le nb de mails à envoyer
        /// </summary>
        public static int GetMailsToSendCount() {
            using (var conn = new SQLConn()) {
                string q = "EXEC dbo.EMP_LogMailGetToSendCount";
                // The direct cast requires the procedure to return an int in the first column. A
                // NULL or a bigint result throws InvalidCastException.
                return (int)conn.ExecuteScalar(q);
            }
        }

        /// <summary>
        /// Accès aux informations sur l'envoi de mails
        /// </summary>
        public static DataSet Get(Int32 Id) {
            // This runs the same EMP_LogMailGetInfo call as DalEmpAction.GetEMP_LogMail.
            var conn = new SQLConn();
            conn.OpenConnection();
            string q = "EXEC dbo.EMP_LogMailGetInfo @Id=" + Id;
            DataSet ds = conn.FillDataSet(q);
            conn.CloseConnection();
            return ds;
        }



    }
}
