/*
 * Data-access helpers for widgets, dashboards, countries, statuses, revisions and ad hoc SQL.
 * Every method opens its own SQLConn, runs one query or stored procedure and closes the connection
 * before returning. Most methods build SQL text by concatenation, passing string arguments through
 * Utils.txt2sql and integers through ToString. DashboardControl and ExecuteSqlCommandNonQuery send
 * values as SqlCommand parameters instead. The only shared state is the static
 * executeNonQueryResult field, which ExecuteNonQuery resets and its InfoMessage handler fills.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using galrovex;
namespace Dal
{
    public static class DalCommon
    {
        #region Nouvelle interface Widgets
        /// <summary>
        /// Runs the widgetGetInfo procedure as EXEC text and returns whatever result sets it
        /// produces in one DataSet.
        /// </summary>
        public static DataSet widgetGetInfo(string pWidgetId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string txtReq = "EXEC dbo.widgetGetInfo @WidgetId=" + Utils.txt2sql(pWidgetId);
            DataSet ds = conn.FillDataSet(txtReq);
            conn.CloseConnection();
            return (ds);
        }
        #endregion

        /// <summary>
        /// Runs any stored procedure whose parameters arrive as four parallel string arrays read at
        /// the same index i. The type name is matched case-insensitively, so "int", "INT" and "Int"
        /// all add an Int parameter. A type name matching none of the ten checks adds no parameter
        /// for that index.
        /// </summary>
        public static DataSet DashboardControl(string storedProcedure,
                string[] parametersName, string[] parametersType, string[] parametersValue, string[] parametersLength)
        {

            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand(storedProcedure, conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            // The loop count comes from parametersName alone, so each of the other three arrays
            // must be at least this long or indexing throws.
            int nbrParameters = parametersName.Length;

            for (int i = 0; i < nbrParameters; i++)
            {
                if (parametersType[i].ToLower() == "Int".ToLower()) //Int
                {
                    cmd.Parameters.Add(new SqlParameter(parametersName[i], SqlDbType.Int));
                    cmd.Parameters[parametersName[i]].Value = Int32.Parse(parametersValue[i]);
                }
                if (parametersType[i].ToLower() == "Float".ToLower()) //Float
                {
                    cmd.Parameters.Add(new SqlParameter(parametersName[i], SqlDbType.Float));
                    // Float and Decimal parse with the invariant culture, so "1.5" reads as one
                    // and a half whatever the server locale is.
                    cmd.Parameters[parametersName[i]].Value = Double.Parse(parametersValue[i], CultureInfo.InvariantCulture);
                }
                if (parametersType[i].ToLower() == "Decimal".ToLower()) //Decimal
                {
                    cmd.Parameters.Add(new SqlParameter(parametersName[i], SqlDbType.Decimal));
                    cmd.Parameters[parametersName[i]].Value = Decimal.Parse(parametersValue[i], CultureInfo.InvariantCulture);
                }
                if (parametersType[i].ToLower() == "DateTime".ToLower()) //DateTime
                {
                    cmd.Parameters.Add(new SqlParameter(parametersName[i], SqlDbType.DateTime));
                    // The value must match this exact pattern: eight-digit year-month-day, a
                    // space, then 24-hour hours and minutes. Any other shape throws
                    // FormatException before the command runs.
                    cmd.Parameters[parametersName[i]].Value = DateTime.ParseExact(parametersValue[i], "yyyyMMdd HH:mm", null);
                }
                if (parametersType[i].ToLower() == "Char".ToLower()) //Char
                {
                    cmd.Parameters.Add(new SqlParameter(parametersName[i], SqlDbType.Char, Int32.Parse(parametersLength[i])));
                    cmd.Parameters[parametersName[i]].Value = parametersValue[i];
                }
                if (parametersType[i].ToLower() == "nVarChar".ToLower()) //nVarChar
                {
                    cmd.Parameters.Add(new SqlParameter(parametersName[i], SqlDbType.NVarChar, Int32.Parse(parametersLength[i])));
                    cmd.Parameters[parametersName[i]].Value = parametersValue[i];
                }
                if (parametersType[i].ToLower() == "NChar".ToLower()) //NChar
                {
                    cmd.Parameters.Add(new SqlParameter(parametersName[i], SqlDbType.NChar, Int32.Parse(parametersLength[i])));
                    cmd.Parameters[parametersName[i]].Value = parametersValue[i];
                }
                if (parametersType[i].ToLower() == "Bit".ToLower()) //Bit
                {
                    // Bit also reads a length from parametersLength, and the value is sent as the
                    // raw string for SqlClient to convert when the command executes.
                    cmd.Parameters.Add(new SqlParameter(parametersName[i], SqlDbType.Bit, Int32.Parse(parametersLength[i])));
                    cmd.Parameters[parametersName[i]].Value = parametersValue[i];
                }
                if (parametersType[i].ToLower() == "Date".ToLower()) //Date
                {
                    cmd.Parameters.Add(new SqlParameter(parametersName[i], SqlDbType.Date));
                    // Date and Money values stay strings here; SqlClient converts them to the
                    // declared type at execution.
                    cmd.Parameters[parametersName[i]].Value = parametersValue[i];
                }
                if (parametersType[i].ToLower() == "Money".ToLower()) //Money
                {
                    cmd.Parameters.Add(new SqlParameter(parametersName[i], SqlDbType.Money));
                    cmd.Parameters[parametersName[i]].Value = parametersValue[i];
                }
            }

            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Result");

            // FillSchema reads column and key information first, so Fill then loads the rows into
            // the table named "Result" inside a DataSet of the same name.
            adapter.FillSchema(ds, SchemaType.Mapped);
            adapter.Fill(ds, "Result");

            conn.CloseConnection();
            return ds;
        }

        #region Country Methods
	    /// <summary>
        /// Renvoi la liste des pays
        /// </summary>
        public static DataSet GetCountryDS()
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Countries come back ordered by their English name, with only the code and English
            // name columns.
            DataSet ds = conn.FillDataSet("SELECT code, name_en FROM Country ORDER BY name_en");
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Renvoi le nom du pays a partir de son code
        /// </summary>
        public static string GetLitteralCountry(string pCountryCode)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string result = conn.ExecuteScalar("SELECT name_en FROM Country WHERE code = " + Utils.txt2sql(pCountryCode)).ToString();
            conn.CloseConnection();
            return result;
        }
        #endregion

        #region Status
        /// <summary>
        /// Renvoi tous les status
        /// </summary>
        public static DataSet GetStatusDS()
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            DataSet ds = conn.FillDataSet("SELECT status_id, label_en, label_fr, label_es, label_nl FROM dbo.Status ORDER BY status_id");
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Project-specific statuses come from the projectGetStatus procedure rather than from the
        /// dbo.Status table read by the overload above.
        /// </summary>
        public static DataSet GetStatusDS(int pProjectId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            DataSet ds = conn.FillDataSet("EXEC dbo.projectGetStatus @ProjectId=" + pProjectId.ToString());
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Renvoi le label du code status passé en parametre
        /// </summary>
        public static string GetStatusLabel(string pStatus, string pLng)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Stays empty when the language check fails or when the query throws, for example on
            // an unknown label column or a missing row, so callers get "" rather than an
            // exception.
            string sLabel = "";
            try
            {
                // The language code becomes part of the column name, so "fr" selects label_fr.
                if (IsSafeLanguageCode(pLng))
                    sLabel = conn.ExecuteScalar("SELECT label_" + pLng + " AS label FROM dbo.Status WHERE status_id = " + Utils.txt2sql(pStatus)).ToString();
            }
            catch (Exception)
            {
                
            }
            conn.CloseConnection();
            return (sLabel);
        }

        public static string GetStatusLabel(int pProjectId, string pStatus, string pLng)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sLabel = "";
            try
            {
                // Same lookup as the overload above, but against dbo.PStatus filtered by both
                // project and status.
                if (IsSafeLanguageCode(pLng))
                    sLabel = conn.ExecuteScalar("SELECT label_" + pLng + " AS label FROM dbo.PStatus WHERE project_id = " + pProjectId.ToString() + " AND status_id = " + Utils.txt2sql(pStatus)).ToString();
            }
            catch (Exception)
            {

            }
            conn.CloseConnection();
            return (sLabel);
        }

        //Language codes are part of a column name and may only hold letters, digits and underscores
        private static bool IsSafeLanguageCode(string pLng)
        {
            if (string.IsNullOrEmpty(pLng))
                return false;
            // char.IsLetterOrDigit accepts any Unicode letter or digit, so "en" and "pt_BR" pass
            // while "en fr" fails on the space.
            foreach (char c in pLng)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }
        #endregion

        public static DataSet LoadRevision(int pRevisionId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string txtReq = "EXEC dbo.revisionGetInfo @RevisionId=" + pRevisionId.ToString();
            DataSet ds = conn.FillDataSet(txtReq);
            conn.CloseConnection();
            return (ds);
        }

        //Execute an arbitrary sqlRequest and returns the first row first column of the result
        public static object ExecuteScalar(string sqlRequest)
        {
            // Stays null when the query returns no rows or when opening or executing throws, since
            // the exception is swallowed.
            object oRes = null;
            using (SQLConn conn = new SQLConn())
            {
                try
                {
                    conn.OpenConnection();
                    oRes = conn.ExecuteScalar(sqlRequest);
                }
                catch (Exception)
                {

                }
                finally
                {
                    conn.CloseConnection();
                }
            }

            return (oRes);
        }

        /// <summary>
        /// Static, so one value is shared by every caller of ExecuteNonQuery.
        /// </summary>
        public static String executeNonQueryResult;
        private static void connection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            // Each info message overwrites the previous one, so only the last message raised
            // during the command is kept.
            executeNonQueryResult = e.Message;
        }
        //Execute an arbitrary sqlRequest
        public static string ExecuteNonQuery(string sqlRequest)
        {
            // Cleared first so that a command raising no info message returns an empty string
            // rather than the text left by an earlier call.
            executeNonQueryResult = String.Empty;
            using (SQLConn conn = new SQLConn())
            {
                conn.OpenConnection();
                // The handler is attached after the connection opens and before the command runs,
                // so messages produced by the command reach executeNonQueryResult.
                conn.Connection.InfoMessage += new SqlInfoMessageEventHandler(connection_InfoMessage);
                conn.ExecuteNonQuery(sqlRequest);
                conn.CloseConnection();
            }
            return executeNonQueryResult;
        }

        public static DataSet ExecuteDataSet(string sqlRequest)
        {
            DataSet oRes = null;
            using (SQLConn conn = new SQLConn())
            {
                conn.OpenConnection();
                oRes = conn.FillDataSet(sqlRequest);
                conn.CloseConnection();
            }

            return (oRes);

        }

        /// <summary>
        /// The caller builds the command with its text and parameters; only the connection is
        /// supplied here. The same command is returned so the caller can read output parameters
        /// after execution, although its Connection by then refers to a closed connection.
        /// </summary>
        public static SqlCommand ExecuteSqlCommandNonQuery(SqlCommand cmd)
        {
            using (SQLConn conn = new SQLConn())
            {
                conn.OpenConnection();
                cmd.Connection = conn.Connection;
                cmd.ExecuteNonQuery();
                conn.CloseConnection();
            }
            return cmd;
        }
    }
}
