/*
 * Reads per-consumer work queues for a bot (digest, email, Twitter and Viddler rows) through
 * stored procedures, deletes handled email and Twitter notification rows, and starts a
 * differential database backup. Every method creates its own SQLConn, opens it, runs one statement
 * and closes it, so no connection or state is shared between calls.
 */
using System;
using Entities;
using galrovex;
using System.Data;
using System.Data.SqlClient;


namespace Dal.Bot
{
    /// <summary>
    /// Summary description for DalBot
    /// </summary>
    public static class DalBot
    {
        public static DataSet BotGetDigest(int consumerId, int digestCount)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();
            string sql = "EXEC dbo.botGetDigest @ConsumerId=" + consumerId + ", @RowCount=" + digestCount;

            DataSet dtb = sconn.FillDataSet(sql);
            sconn.CloseConnection();

            return dtb;
        }

        public static DataSet BotGetEmail(int consumerId, int count)
        {
            SQLConn sconn = new SQLConn();
            sconn.OpenConnection();
            string sql = "EXEC dbo.botGetEmail @ConsumerId=" + consumerId + ", @RowCount=" + count;

            DataSet dtb = sconn.FillDataSet(sql);
            sconn.CloseConnection();

            return dtb;
        }

        public static void DeleteEmailNotification(int messageId)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();
            // Removes one row by en_id. A DELETE that matches no row is not a SQL error, so an
            // unknown messageId simply deletes nothing.
            string sql = "DELETE FROM dbo.EmailNotification WHERE en_id = " + messageId;
            sconn.ExecuteNonQuery(sql);
            sconn.CloseConnection();

        }

        public static DataSet BotGetTwitter(int consumerId, int count)
        {
            SQLConn sconn = new SQLConn();
            sconn.OpenConnection();
            string sql = "EXEC dbo.botGetTwitter @ConsumerId=" + consumerId + ", @RowCount=" + count;

            DataSet dtb = sconn.FillDataSet(sql);
            sconn.CloseConnection();

            return dtb;
        }

        public static void DeleteTwitterNotification(int tweetId)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();
            string sql = "DELETE FROM dbo.TwitterNotification WHERE tw_id = " + tweetId;
            sconn.ExecuteNonQuery(sql);
            sconn.CloseConnection();

        }

        public static DataSet BotGetViddlerVideo(int consumerId)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();
            string sql = "EXEC dbo.botGetViddlerVideo @ConsumerId=" + consumerId;
            DataSet dtb = sconn.FillDataSet(sql);
            sconn.CloseConnection();

            return dtb;
        }

        /// <summary>
        /// Runs the __DbBackup procedure and reports the outcome as text: "-1\n" on success, or the
        /// exception message plus a newline on failure. Callers therefore compare strings instead
        /// of catching exceptions.
        /// </summary>
        public static string DbBackup(string fileName)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();

            SqlCommand sqlCom = new SqlCommand("__DbBackup", sconn.Connection);
            sqlCom.CommandType = CommandType.StoredProcedure;

            sqlCom.Parameters.Add(new SqlParameter("@FileName", SqlDbType.NVarChar, 255));
            sqlCom.Parameters.Add(new SqlParameter("@Differential", SqlDbType.Bit));

            sqlCom.Parameters["@FileName"].Value = fileName;
            // The bit value 1 makes every call a differential backup, and no argument can ask for
            // any other kind.
            sqlCom.Parameters["@Differential"].Value = 1;

            try
            {
                sqlCom.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                sconn.CloseConnection();
                return ex.Message + "\n";
            }
            // Runs after a successful backup; the catch closes it on error, so the connection is
            // not left open.
            sconn.CloseConnection();

            return "-1\n";
        }
    }
}
