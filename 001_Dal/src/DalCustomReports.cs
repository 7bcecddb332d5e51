/*
 * Reads and writes custom report records and their title and description translations through
 * stored procedures, scalar SQL functions and one inline UPDATE. Each method opens its own
 * galrovex.SQLConn and closes it before returning. Parameterized commands run through the private
 * FillDataSet, which puts rows into a table named "result", and the translation getters read their
 * single value from that table. Get and Delete instead pass concatenated EXEC text to SQLConn's
 * own FillDataSet and ExecuteNonQuery. Create returns the new id from an output parameter, or -1
 * when the call fails.
 */
using galrovex;
using System.Data;
using System.Data.SqlClient;
using Entities;
using System;

namespace Dal
{
    public class DalCustomReports
    {
        public static DataSet GetAll(string lng, int projectId)
        {
            SQLConn conn = new SQLConn();

            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand("dbo.ProjectCustomReportsGetList", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            // A null language is sent as DBNull so the parameter is still supplied to the
            // procedure. The other methods that build string parameters this way follow the same
            // pattern.
            cmd.Parameters.Add(new SqlParameter("@lng", (object)lng ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int) { Value = projectId });
            DataSet ds = FillDataSet(cmd);
            conn.CloseConnection();

            return ds;
        }

        public static DataSet Get(int Id)
        {
            SQLConn conn = new SQLConn();

            conn.OpenConnection();
            // Id is an int, so the concatenated text is always a plain number; Id 42 gives "EXEC
            // dbo.CustomReportsGetInfo @Id=42". Table naming here is left to SQLConn.FillDataSet,
            // not the private helper.
            string sql = "EXEC dbo.CustomReportsGetInfo @Id=" + Id;
            DataSet ds = conn.FillDataSet(sql);
            conn.CloseConnection();

            return ds;
        }

        public static DataSet GetByFileName(string fileName, int projectId)
        {
            SQLConn conn = new SQLConn();

            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand("dbo.CustomReportsGetInfoByName", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@FileName", (object)fileName ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int) { Value = projectId });
            DataSet ds = FillDataSet(cmd);
            conn.CloseConnection();

            return ds;
        }

		public static DataSet GetByExtId(int projectId, string ExtId)
		{
			// The connection is wrapped in using with no explicit close, so it is disposed when
			// the return leaves the block, after FillDataSet has read the rows.
			using (SQLConn conn = new SQLConn())
			{
				conn.OpenConnection();
				SqlCommand cmd = new SqlCommand("dbo.CustomReportsGetByExtId", conn.Connection);
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Add(new SqlParameter("@ExtId", (object)ExtId ?? DBNull.Value));
				cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int) { Value = projectId });

                return FillDataSet(cmd);
            }
        }

        /// <summary>
        /// Runs the command on the connection it already carries and loads every result set, naming
        /// the first "result" and the next ones "result1" and so on. The callers open the
        /// connection before this and close it after; Fill leaves an open connection open.
        /// </summary>
        private static DataSet FillDataSet(SqlCommand cmd)
        {
            DataSet ds = new DataSet();
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                da.Fill(ds, "result");
            }
            return ds;
        }

        public static int Create(string title, string fileName, string description, string extId, int projectId)
        {
            // Stays -1 if the procedure call or the parse of @Id fails, because the catch below
            // does nothing.
            int ret = -1;

            SQLConn conn = new SQLConn();

            conn.OpenConnection();

            SqlCommand cmd = new SqlCommand("CustomReportsCreate", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar));
            cmd.Parameters.Add(new SqlParameter("@FileName", SqlDbType.VarChar));
            cmd.Parameters.Add(new SqlParameter("@Description", SqlDbType.VarChar));
            cmd.Parameters.Add(new SqlParameter("@ExtId", SqlDbType.VarChar, 50));
            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));

            // The new id comes back in this output parameter, which can only be read after
            // ExecuteNonQuery completes.
            SqlParameter p = new SqlParameter("@Id", SqlDbType.Int);
            p.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(p);

            cmd.Parameters["@Title"].Value = title;
            cmd.Parameters["@FileName"].Value = fileName;
            cmd.Parameters["@Description"].Value = description;
            cmd.Parameters["@ExtId"].Value = extId;
            cmd.Parameters["@ProjectId"].Value = projectId;

            try
            {
                cmd.ExecuteNonQuery();
                // If the procedure leaves @Id NULL, Value is DBNull and its ToString is empty.
                // Int32.Parse then throws, and the method returns -1.
                ret = Int32.Parse(cmd.Parameters["@Id"].Value.ToString());
            }
            catch (Exception)
            {
            }

            // Reached on both success and failure, since the catch does not rethrow.
            conn.CloseConnection();

            return ret;
        }

        public static bool Delete(int Id)
        {
            SQLConn conn = new SQLConn();

            conn.OpenConnection();
            string sql = "EXEC dbo.CustomReportsDelete @Id=" + Id;
            int ret = conn.ExecuteNonQuery(sql);
            conn.CloseConnection();

            // True for any non-negative result from SQLConn.ExecuteNonQuery: 0 gives true and -1
            // gives false.
            return ret >= 0;
        }

        public static int Update(EntityCustomReports report)
        {
            // Inline UPDATE on the row with the given id. A null field is written as SQL NULL
            // rather than skipped, so all four listed columns are overwritten.
            string sql = "UPDATE dbo.CustomReports SET "
                + "   title = @Title"
                + ", description = @Description"
                + ", fileName = @FileName"
                + ", ext_Id = @ExtId"
                + " where id = @Id";

            //Executes the query
            //Exécute la requête
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.Add(new SqlParameter("@Title", (object)report.Title ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@Description", (object)report.Description ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@FileName", (object)report.FileName ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@ExtId", (object)report.ExtId ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@Id", report.Id));
            conn.ExecuteNonQuery(cmd);
            conn.CloseConnection();

            // Returns 1 whatever the update affected, including when no row has the given id.
            return 1;
        }

        public static string GetTranslatedTitle(int Id, string pLng)
        {
            string returnedString = string.Empty;

            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Selecting a scalar function yields one row with one column, which is why Rows[0][0]
            // can be read below.
            string sql = "SELECT dbo.CustomReportsGetTitleTranslation(@Id , @Lng)";
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int) { Value = Id });
            cmd.Parameters.Add(new SqlParameter("@Lng", (object)pLng ?? DBNull.Value));
            DataSet ds = FillDataSet(cmd);
            conn.CloseConnection();

            if (ds != null)
            {
                // A NULL translation arrives as DBNull, and DBNull.ToString gives an empty string,
                // so a missing translation returns "" rather than null.
                returnedString = ds.Tables["result"].Rows[0][0].ToString();
            }

            //Results
            return returnedString;
        }

        /// <summary>
        /// Add translations in database.
        /// </summary>
        /// <param name="id">id : custom reports fields</param>
        /// <param name="lng">string : lng</param>
        /// <param name="translation">string : translation</param>
        /// <returns>1.</returns>
        public static int AddTranslationTitle(int id, string lng, string translation)
        {
            //Database connexion initiale
            SQLConn conn = new SQLConn();

            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand("dbo.customReportsAddTitleTranslation", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int) { Value = id });
            cmd.Parameters.Add(new SqlParameter("@Lng", (object)lng ?? DBNull.Value));
            // A null or empty translation is stored as SQL NULL. Size -1 makes the parameter
            // nvarchar(max), so long translations are not truncated.
            cmd.Parameters.Add(new SqlParameter("@Translation", SqlDbType.NVarChar, -1) { Value = string.IsNullOrEmpty(translation) ? (object)DBNull.Value : translation });
            conn.ExecuteNonQuery(cmd);
            conn.CloseConnection();
            return 1;
        }

        public static string GetTranslatedDescr(int Id, string Lng)
        {
            string returnedString = string.Empty;

            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "SELECT dbo.CustomReportsGetDescrTranslation(@Id , @Lng)";
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int) { Value = Id });
            cmd.Parameters.Add(new SqlParameter("@Lng", (object)Lng ?? DBNull.Value));

            DataSet ds = FillDataSet(cmd);
            conn.CloseConnection();

            if (ds != null)
            {
                // Same single-cell read as GetTranslatedTitle, with NULL again turning into an
                // empty string.
                returnedString = ds.Tables["result"].Rows[0][0].ToString();
            }

            //Results
            return returnedString;
        }

        /// <summary>
        /// Add translations in database.
        /// </summary>
        /// <param name="id">id : custom reports fields</param>
        /// <param name="lng">string : lng</param>
        /// <param name="translation">string : translation</param>
        /// <returns>1.</returns>
        public static int AddDescrTranslation(int id, string lng, string translation)
        {
            //Database connexion initiale
            SQLConn conn = new SQLConn();

            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand("dbo.customReportsAddDescrTranslation", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int) { Value = id });
            cmd.Parameters.Add(new SqlParameter("@Lng", (object)lng ?? DBNull.Value));
            // As for titles, an empty translation is sent as NULL here, whereas the
            // ExtPropDefFamily counterparts send an empty string.
            cmd.Parameters.Add(new SqlParameter("@Translation", SqlDbType.NVarChar, -1) { Value = string.IsNullOrEmpty(translation) ? (object)DBNull.Value : translation });
            conn.ExecuteNonQuery(cmd);
            conn.CloseConnection();
            return 1;
        }
    }
}
