/*
 * Wraps the message stored procedures and one direct UPDATE in static calls. Each call creates a
 * SQLConn, opens it, runs a single command and closes it, so calls share no connection or other
 * state. Load returns S_MessageGetInfo rows for a message and language. Create returns the new id
 * from an output parameter. Drop turns SQLConn's count into a flag, and Update rewrites only the
 * theme.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Message
{
    public static class DalStreamMessage
    {
        public static System.Data.DataSet Load(int messageId, string pLng)
        {
            SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            // The int id is formatted into the EXEC text, while the language travels as the @Lng
            // parameter; a null pLng is sent as DBNull so the procedure receives SQL NULL.
            string sql = "EXEC dbo.S_MessageGetInfo @MessageId=" + messageId.ToString() + ", @Lng=@Lng";

            SqlCommand fSQLCmd = new SqlCommand(sql, fSQL_Connection.Connection);
            fSQLCmd.Parameters.Add(new SqlParameter("@Lng", (object)pLng ?? DBNull.Value));

            DataSet ds = new DataSet();
            SqlDataAdapter fSQLAdapter = new SqlDataAdapter();
            fSQLAdapter.SelectCommand = fSQLCmd;
            // The first result set becomes the table named Result and any further ones follow as
            // Result1, Result2 and so on, so callers look tables up by these names.
            fSQLAdapter.Fill(ds, "Result");

            fSQL_Connection.CloseConnection();

            return ds;
        }

        public static int Create(string pBody, string theme, int pAuthorId, int pProjectId)
        {
            SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            SqlCommand fSQLCmd = new SqlCommand("S_MessageCreate", fSQL_Connection.Connection);
            fSQLCmd.CommandType = CommandType.StoredProcedure;

            SqlParameter pBodyPrm = new SqlParameter("@Body", SqlDbType.NVarChar);
            SqlParameter pThemePrm = new SqlParameter("@Theme", SqlDbType.NVarChar, 50);
            SqlParameter pAuthorIdPrm = new SqlParameter("@AuthorId", SqlDbType.Int);
            SqlParameter pProjectIdPrm = new SqlParameter("@ProjectId", SqlDbType.Int);
            SqlParameter pMessageId = new SqlParameter("@MessageId", SqlDbType.Int); pMessageId.Direction = ParameterDirection.Output;

            fSQLCmd.Parameters.Add(pBodyPrm);
            fSQLCmd.Parameters.Add(pThemePrm);
            fSQLCmd.Parameters.Add(pAuthorIdPrm);
            fSQLCmd.Parameters.Add(pProjectIdPrm);
            fSQLCmd.Parameters.Add(pMessageId);

            fSQLCmd.Parameters["@Body"].Value = pBody;
            fSQLCmd.Parameters["@Theme"].Value = theme;
            fSQLCmd.Parameters["@AuthorId"].Value = pAuthorId;
            fSQLCmd.Parameters["@ProjectId"].Value = pProjectId;

            int result = -1;
            try
            {
                fSQLCmd.ExecuteNonQuery();
                // The output value is read through its string form; if the procedure leaves
                // @MessageId unset, DBNull gives an empty string, int.Parse throws, and the catch
                // below turns that into -11.
                result = int.Parse(fSQLCmd.Parameters["@MessageId"].Value.ToString());
            }
            catch (System.Exception)
            {
                // Any exception from execution or parsing is swallowed and reported as -11, so the
                // initial -1 is overwritten on both paths and CloseConnection below is still
                // reached.
                result = -11;
            }
            fSQL_Connection.CloseConnection();
            return result;
        }

        public static bool Drop(int messageId)
        {
            SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            string sql = "EXEC dbo.S_MessageDrop @MessageId=" + messageId.ToString();

            int result = fSQL_Connection.ExecuteNonQuery(sql);

            fSQL_Connection.CloseConnection();
            // A non-negative count from SQLConn.ExecuteNonQuery yields true, a negative one false.
            return result >= 0;
        }

        public static int Update(string theme, int messageId)
        {
            string sql = " UPDATE dbo.S_Message SET " +
                          " theme = @Theme" +
                          " WHERE message_id = " + messageId.ToString();

            SQLConn fSQL_Connection = new SQLConn();

            fSQL_Connection.OpenConnection();
            SqlCommand fSQLCmd = new SqlCommand(sql, fSQL_Connection.Connection);
            SqlParameter pThemePrm = new SqlParameter("@Theme", SqlDbType.NVarChar);
            pThemePrm.Value = (object)theme ?? DBNull.Value;
            fSQLCmd.Parameters.Add(pThemePrm);
            fSQLCmd.ExecuteNonQuery();
            fSQL_Connection.CloseConnection();
            // The row count from ExecuteNonQuery is not checked, so 1 is returned even when no row
            // has the given message_id.
            return 1;
        }
    }
}
