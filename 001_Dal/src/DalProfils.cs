/*
 * Reads and saves a project's user profiles and their translated labels and descriptions, and
 * finds project members through an extended property value, using stored procedures and scalar SQL
 * functions. Most methods wrap their galrovex.SQLConn in a using block and also close it
 * explicitly; GetUsersByProfil only closes it. The translation getters run a scalar function
 * through the private FillDataSet and read the single cell of its "result" table. Optional filters
 * in Get and GetUsersByProfil are sent only when given, so otherwise the procedure receives fewer
 * parameters.
 */
using galrovex;
using System.Data;
using System.Data.SqlClient;

namespace Dal
{
    public static class DalProfils
    {
        /// <summary>
        /// Get profils from database, by project id.
        /// </summary>
        /// <param name="projectId">int : project id.</param>
        /// <param name="language">string</param>
        /// <param name="profilId">string</param>
        /// <returns>A list of profils by id.</returns>
        public static DataSet Get(int projectId, string language, string profilId = "")
        {
            DataSet ret = new DataSet();

            using (var conn = new SQLConn())
            {
                //Database call
                conn.OpenConnection();

                var cmd = new SqlCommand("ProfilsGet", conn.Connection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
                // profilId defaults to "". A null or empty value leaves @ProfilId out entirely, so
                // the call carries only @ProjectId and @lng.
                if (!string.IsNullOrEmpty(profilId))
                {
                    cmd.Parameters.Add(new SqlParameter("@ProfilId", profilId));
                }
                // SqlClient binds stored-procedure parameters by name, so @lng may follow the
                // optional parameter.
                cmd.Parameters.Add(new SqlParameter("@lng", language));
                var da = new SqlDataAdapter();
                da.SelectCommand = cmd;
                // The unnamed fill puts the first result set in a table named "Table".
                da.Fill(ret);

                conn.CloseConnection();
            }

            //Return list
            return ret;
        }

        /// <summary>
        /// Get project members by profil
        /// </summary>
        /// <param name="projectMemberId">int</param>
        /// <returns>All Project member info's by profile</returns>
        public static DataSet GetUsersByProfil(string extendedPropertieKey, string profilId, int currentProjectId, int projectMemberId = 0)
        {
            DataSet ret = new DataSet();

            //Database call
            var conn = new SQLConn();
            conn.OpenConnection();

            var cmd = new SqlCommand("pmemberGetMembersByExtProp", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            // extendedPropertieKey is sent as the property name and profilId as the value to
            // match.
            cmd.Parameters.Add(new SqlParameter("@ExtPropKey", extendedPropertieKey));
            cmd.Parameters.Add(new SqlParameter("@ExtPropValue", profilId));
            cmd.Parameters.Add(new SqlParameter("@ProjectId", currentProjectId));
            // projectMemberId defaults to 0, and only a positive id adds @ProjectMemberId, so 0 or
            // a negative value leaves it out of the call.
            if (projectMemberId > 0)
            {
                cmd.Parameters.Add(new SqlParameter("@ProjectMemberId", projectMemberId));
            }
            var da = new SqlDataAdapter();
            da.SelectCommand = cmd;
            da.Fill(ret);

            conn.CloseConnection();

            //Return list
            return ret;
        }

        /// <summary>
        /// Add translations in database.
        /// </summary>
        /// <param name="profilId">string : profil</param>
        /// <param name="language">string : lng</param>
        /// <param name="translation">string : translation</param>
        /// <returns>1.</returns>
        public static int AddTranslation(string profilId, string language, string translation)
        {
            //Database connexion initiale
            using (var conn = new SQLConn())
            {
                //Database call
                conn.OpenConnection();

                //Database save
                SqlCommand cmd = new SqlCommand("ProfilSaveTranslation", conn.Connection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@ProfilId", profilId));
                cmd.Parameters.Add(new SqlParameter("@Lng", language));
                // The translation is passed as given, without the null-to-DBNull mapping the
                // getters below apply to the language.
                cmd.Parameters.Add(new SqlParameter("@Translation", translation));
                conn.ExecuteNonQuery(cmd);

                conn.CloseConnection();
            }

            //Results
            return 1;
        }

        /// <summary>
        /// Add translations in database.
        /// </summary>
        /// <param name="profilId">string : profil</param>
        /// <param name="language">string : lng</param>
        /// <param name="translation">string : translation</param>
        /// <returns>1.</returns>
        public static int AddDescriptionTranslation(string profilId, string language, string translation)
        {
            //Database connexion initiale
            using (var conn = new SQLConn())
            {
                //Database call
                conn.OpenConnection();

                //Database save
                SqlCommand cmd = new SqlCommand("ProfilSaveDescriptionTranslation", conn.Connection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@ProfilId", profilId));
                cmd.Parameters.Add(new SqlParameter("@Lng", language));
                cmd.Parameters.Add(new SqlParameter("@Translation", translation));
                // Same call shape as AddTranslation, sent to the description procedure.
                conn.ExecuteNonQuery(cmd);

                conn.CloseConnection();
            }

            //Results
            return 1;
        }

        /// <summary>
        /// Get translated profil's description.
        /// </summary>
        /// <param name="profilId">string</param>
        /// <param name="language">string</param>
        /// <returns>Translated profil description</returns>
        public static string GetTranslatedDescription(string profilId, string language)
        {
            string returnedString = string.Empty;

            using (var conn = new SQLConn())
            {
                //Database call
                conn.OpenConnection();
                string sql = "SELECT dbo.ProfilGetDescrTranslation(@ProfilId , @Lng)";
                var cmd = new SqlCommand(sql, conn.Connection);
                // Calling ToString on profilId requires a non-null value, since a null throws
                // before any query runs. A null language is sent as DBNull.
                cmd.Parameters.Add(new SqlParameter("@ProfilId", profilId.ToString()));
                cmd.Parameters.Add(new SqlParameter("@Lng", (object)language ?? System.DBNull.Value));

                var ds = FillDataSet(cmd);
                conn.CloseConnection();

                // The scalar function yields one row and one column. A SQL NULL reads back as
                // DBNull and becomes an empty string.
                returnedString = ds.Tables["result"].Rows[0][0].ToString();
            }

            //Results
            return returnedString;
        }

        /// <summary>
        /// Get translated profil's title.
        /// </summary>
        /// <param name="profilId">string</param>
        /// <param name="language">string</param>
        /// <returns>Translated profil title</returns>
        public static string GetTranslatedLabel(string profilId, string language)
        {
            string returnedString = string.Empty;

            using (var conn = new SQLConn())
            {
                //Database call
                conn.OpenConnection();
                // Same scalar read as GetTranslatedDescription, calling the label function
                // instead.
                string sql = "SELECT dbo.ProfilGetTranslation(@ProfilId , @Lng)";
                var cmd = new SqlCommand(sql, conn.Connection);
                cmd.Parameters.Add(new SqlParameter("@ProfilId", profilId.ToString()));
                cmd.Parameters.Add(new SqlParameter("@Lng", (object)language ?? System.DBNull.Value));

                var ds = FillDataSet(cmd);
                conn.CloseConnection();

                returnedString = ds.Tables["result"].Rows[0][0].ToString();
            }

            //Results
            return returnedString;
        }

        /// <summary>
        /// Fills into a table named "result", the name both translation getters read. The
        /// connection is already open when the getters call this, and Fill leaves it open.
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
        /// Edit profils parameters.
        /// </summary>
        /// <param name="profilId">string</param>
        /// <param name="projectId">int</param>
        /// <param name="title">string</param>
        /// <param name="description">string</param>
        /// <param name="illustration">string</param>
        /// <param name="sortOrder">int</param>
        public static void Update(string profilId, int projectId, string title, string description, string illustration, int sortOrder)
        {
            using (var conn = new SQLConn())
            {
                //Database call
                conn.OpenConnection();

                //Database save
                SqlCommand cmd = new SqlCommand("ProfilSave", conn.Connection);
                cmd.CommandType = CommandType.StoredProcedure;
                // All six values are sent on every call, with no parameter skipped for empty
                // values.
                cmd.Parameters.Add(new SqlParameter("@ProfilId", profilId));
                cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
                cmd.Parameters.Add(new SqlParameter("@Title", title));
                cmd.Parameters.Add(new SqlParameter("@Description", description));
                cmd.Parameters.Add(new SqlParameter("@Illustration", illustration));
                cmd.Parameters.Add(new SqlParameter("@SortOrder", sortOrder));
                // Nothing is read back, so the caller gets no indication of how many rows the save
                // affected.
                conn.ExecuteNonQuery(cmd);

                conn.CloseConnection();
            }
        }
    }
}
