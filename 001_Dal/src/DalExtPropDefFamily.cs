/*
 * Manages a project's extended property definition families: listing, reading by id or external
 * id, creating, updating, deleting, and storing or reading translated titles and descriptions.
 * Each method opens its own galrovex.SQLConn and closes it before returning. Parameterized
 * commands go through the private FillDataSet, which names the result table "result". GetAll, Get
 * and Delete send concatenated EXEC text with integer ids to SQLConn's own methods. The
 * translation getters return that DataSet whole, and the caller reads the single value from its
 * "result" table.
 */
using galrovex;
using System.Data;
using System.Data.SqlClient;
using System;

namespace Dal
{
    /// <summary>
    /// Data access for extended property definition families.
    /// </summary>
    public static class DalExtPropDefFamily
    {
        /// <summary>
        /// Get the list of Ep.Def.Fam.
        /// </summary>
        /// <param name="projectId">int</param>
        /// <returns>dataset</returns>
        public static DataSet GetAll(int projectId)
        {
            SQLConn conn = new SQLConn();

            conn.OpenConnection();
            // projectId is an int, so 7, for example, yields "EXEC dbo.projectGetExtPropDefFamily
            // @ProjectId =7".
            string sql = "EXEC dbo.projectGetExtPropDefFamily @ProjectId =" + projectId;
            DataSet ds = conn.FillDataSet(sql);
            conn.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Get a specific ep def fam.
        /// </summary>
        /// <param name="id">int</param>
        /// <returns>dataset</returns>
        public static DataSet Get(int id)
        {
            SQLConn conn = new SQLConn();

            conn.OpenConnection();
            string sql = "EXEC dbo.ExtPropDefFamilyGetInfo @Id=" + id;
            DataSet ds = conn.FillDataSet(sql);
            conn.CloseConnection();

            return ds;
        }

        public static DataSet GetByExtId(int projectId, string extId)
        {
            SQLConn conn = new SQLConn();

            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand("dbo.ExtPropDefFamilyGetByExt", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            // A null extId is passed as DBNull, so the parameter is still present in the call.
            cmd.Parameters.Add(new SqlParameter("@ExtId", (object)extId ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int) { Value = projectId });
            DataSet ds = FillDataSet(cmd);
            conn.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Loads every result set of the command, the first as "result", on the connection the
        /// caller has already opened. GetByExtId and the callers of the translation getters rely on
        /// that table name.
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

        /// <summary>
        /// Delete a ExtPropDefFamily item.
        /// </summary>
        /// <param name="id">int</param>
        /// <returns>returns true if the delete succeeded. False otherwise.</returns>
        public static bool Delete(int id)
        {
            SQLConn conn = new SQLConn();

            conn.OpenConnection();
            string sql = "EXEC dbo.ExtPropDefFamilyDelete @Id=" + id;
            int ret = conn.ExecuteNonQuery(sql);
            conn.CloseConnection();

            // A non-negative count from SQLConn.ExecuteNonQuery means success: 0 gives true and -1
            // gives false.
            return ret >= 0;
        }

        /// <summary>
        /// Create a new ExtPropDef Fam.
        /// </summary>
        /// <param name="extId">string</param>
        /// <param name="title">string</param>
        /// <param name="description">string</param>
        /// <param name="order">int</param>
        /// <param name="project_id">int</param>
        public static int Create(string extId, string title, string description, int order, int project_id)
        {
            // Set to the new id on success, or to -11 when the call or the parse of @Id throws.
            int ret = -1;

            SQLConn conn = new SQLConn();

            conn.OpenConnection();

            SqlCommand cmd = new SqlCommand("ExtPropDefFamilyCreate", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@ExtId", SqlDbType.VarChar, 50));
            // Size -1 makes @Title and @Description varchar(max), while @ExtId is capped at 50
            // characters.
            cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1));
            cmd.Parameters.Add(new SqlParameter("@Description", SqlDbType.VarChar, -1));
            cmd.Parameters.Add(new SqlParameter("@Order", SqlDbType.Int));
            SqlParameter p = new SqlParameter("@Id", SqlDbType.Int);
            p.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(p);

            cmd.Parameters["@ProjectId"].Value = project_id;
            cmd.Parameters["@ExtId"].Value = extId;
            cmd.Parameters["@Title"].Value = title;
            cmd.Parameters["@Order"].Value = order;
            cmd.Parameters["@Description"].Value = description;

            try
            {
                cmd.ExecuteNonQuery();

                // A NULL @Id comes back as DBNull, whose empty string makes Int32.Parse throw,
                // which leads to the catch and -11.
                ret = Int32.Parse(cmd.Parameters["@Id"].Value.ToString());
            }
            catch (Exception)
            {
                ret = -11;
            }

            conn.CloseConnection();

            return ret;
        }

        /// <summary>
        /// Update ext prop def fam.
        /// </summary>
        public static int Update(int Id, string extId, string title, string description, int order)
        {
            // [order] is bracketed because ORDER is a reserved word in T-SQL.
            string sql = "UPDATE dbo.ExtPropDefFamily SET "
               + "  externalId = @ExtId"
               + " , title = @Title"
               + " , [description] = @Description"
               + " , [order] = @Order"
               + " WHERE id = @Id";

            //Executes the query
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.Add(new SqlParameter("@ExtId", (object)extId ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@Title", (object)title ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@Description", (object)description ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@Order", SqlDbType.Int) { Value = order });
            cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int) { Value = Id });
            // Returns the row count from SqlCommand.ExecuteNonQuery, that is the number of rows
            // whose id matched, so 0 means none. The CustomReports update instead always returns
            // 1.
            int num = cmd.ExecuteNonQuery();
            conn.CloseConnection();

            return num;
        }

        public static DataSet GetTranslatedTitle(string Culture, int Id)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Returns the DataSet itself. The caller reads Tables["result"].Rows[0][0], the single
            // value the scalar function yields.
            string sql = "SELECT dbo.ExtPropDefFamilyGetTitleTranslation(@Id , @Culture)";
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int) { Value = Id });
            cmd.Parameters.Add(new SqlParameter("@Culture", (object)Culture ?? DBNull.Value));
            DataSet ds = FillDataSet(cmd);
            conn.CloseConnection();
            return ds;
        }

        public static DataSet GetTranslatedDescr(string Culture, int Id)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Same shape as GetTranslatedTitle, calling the description function instead.
            string sql = "SELECT dbo.ExtPropDefFamilyGetDescrTranslation(@Id , @Culture)";
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int) { Value = Id });
            cmd.Parameters.Add(new SqlParameter("@Culture", (object)Culture ?? DBNull.Value));
            DataSet ds = FillDataSet(cmd);
            conn.CloseConnection();
            return ds;
        }

        public static int AddTitleTranslation(string Culture, string TitleTranslation, int Id)
        {
            SQLConn conn = new SQLConn();

            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand("dbo.ExtPropDefFamilyAddTitleTranslation", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int) { Value = Id });
            cmd.Parameters.Add(new SqlParameter("@Culture", (object)Culture ?? DBNull.Value));
            // A null or empty translation is turned into an empty string, so the procedure
            // receives "" rather than NULL.
            cmd.Parameters.Add(new SqlParameter("@Translation", SqlDbType.NVarChar, -1) { Value = string.IsNullOrEmpty(TitleTranslation) ? string.Empty : TitleTranslation });

            conn.ExecuteNonQuery(cmd);
            conn.CloseConnection();

            return 1;
        }

        public static int AddDescriptionTranslation(string Culture, string DescrTranslation, int Id)
        {
            SQLConn conn = new SQLConn();

            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand("dbo.ExtPropDefFamilyAddDescrTranslation", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int) { Value = Id });
            cmd.Parameters.Add(new SqlParameter("@Culture", (object)Culture ?? DBNull.Value));
            // Same empty-string handling as the title translation.
            cmd.Parameters.Add(new SqlParameter("@Translation", SqlDbType.NVarChar, -1) { Value = string.IsNullOrEmpty(DescrTranslation) ? string.Empty : DescrTranslation });

            conn.ExecuteNonQuery(cmd);
            conn.CloseConnection();

            return 1;
        }
    }
}
