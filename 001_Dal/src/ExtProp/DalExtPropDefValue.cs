/*
 * Reads and writes the individual values of an extended property definition and their
 * translations. Each public method opens its own galrovex.SQLConn inside a using block, runs one
 * stored procedure or text command, and closes the connection. Reads return a DataSet or a single
 * string; writes return 1 or a boolean status. The private FillDataSet and DbValue helpers behave
 * as in DalExtPropDef: results land as tables of a new DataSet, and null strings are sent as SQL
 * NULL.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Dal.ExtProp
{
    public static class DalExtPropDefValue
    {
        private static DataSet FillDataSet(SqlCommand command)
        {
            var ds = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = command;
            ada.Fill(ds);
            return ds;
        }

        private static object DbValue(string value)
        {
            return (object)value ?? DBNull.Value;
        }
        /// <summary>
        /// Loads one value by id through the connection's FillDataSet, with the integer id written
        /// into the EXEC text.
        /// </summary>
        public static DataSet Load(int ExtPropDefValueId)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                string request = "EXEC dbo.extpropdefvalueGetInfo @ExtPropDefValueId=" + ExtPropDefValueId;
                var ds = conn.FillDataSet(request);
                conn.CloseConnection();
                return ds;
            }
        }

        /// <summary>
        /// Finds a definition's value row by its text; a null text is sent as NULL.
        /// </summary>
        public static DataSet LoadByValue(int extPropDefId, string extPropDefValue)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand command = new SqlCommand("dbo.extpropdefGetValue", conn.Connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@ExtPropDefValue", DbValue(extPropDefValue)));
                command.Parameters.Add(new SqlParameter("@ExtPropDefId", extPropDefId));
                var ds = FillDataSet(command);
                conn.CloseConnection();
                return ds;
            }
        }
        /// <summary>
        /// Adds a value to a definition. Unlike DalExtPropDef.AddValue, it runs ExecuteNonQuery and
        /// returns 1 instead of the new id.
        /// </summary>
        public static int AddValue(int extPropDefId, string extPropDefValue)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand command = new SqlCommand("dbo.extPropDefAddValue", conn.Connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@ExtPropDefId", extPropDefId));
                command.Parameters.Add(new SqlParameter("@ExtPropDefValue", DbValue(extPropDefValue)));
                command.ExecuteNonQuery();
                conn.CloseConnection();
            }
            return 1;
        }
        
        /// <summary>
        /// Returns the first column of the first row as text. When no row comes back, ExecuteScalar
        /// gives null and the ?. stops there, so the result is null and the initial string.Empty is
        /// overwritten. The four variables are passed by position in the EXEC text, so their order
        /// must match the procedure's parameter order.
        /// </summary>
        public static string GetTranslatedValue(int projectId, string key, string lng, string value)
        {
            var request = "exec [GetExtPropDefValueTranslatedByProjectAndKey] @ProjectId, @Key, @Lng, @Value";
            var result = string.Empty;
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand command = new SqlCommand(request, conn.Connection);
                command.Parameters.Add(new SqlParameter("@ProjectId", projectId));
                command.Parameters.Add(new SqlParameter("@Key", DbValue(key)));
                command.Parameters.Add(new SqlParameter("@Lng", DbValue(lng)));
                command.Parameters.Add(new SqlParameter("@Value", DbValue(value)));
                result = command.ExecuteScalar()?.ToString();
                conn.CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Changes the text and disabled flag of one value; disabled is sent as a bit. Returns 1
        /// once the command completes.
        /// </summary>
        public static int Update(int extPropDefValueId, string extPropDefValue, bool disabled)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand command = new SqlCommand("dbo.extPropDefUpdateValue", conn.Connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@ExtPropDefValueId", extPropDefValueId));
                command.Parameters.Add(new SqlParameter("@ExtPropDefValue", DbValue(extPropDefValue)));
                command.Parameters.Add(new SqlParameter("@Disabled", disabled));
                command.ExecuteNonQuery();
                conn.CloseConnection();
            }
            return 1;
        }

        /// <summary>
        /// Follows the same status rule as DalExtPropDef.Drop: true when the connection's
        /// ExecuteNonQuery reports zero or more.
        /// </summary>
        public static bool Drop(int extPropDefValueId)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                string request = "EXEC dbo.extPropDefDropValue @ExtPropDefValueId=" + extPropDefValueId;
                var iRet = conn.ExecuteNonQuery(request);
                conn.CloseConnection();
                return iRet >= 0;
            }
        }

        /// <summary>
        /// Get translation of an extprop value
        /// </summary>
        public static DataSet GetTranslatedLabel(string pLng, int extPropDefValueId)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                // A scalar function called as a text command, so the DataSet holds one single-cell
                // table with the translation.
                SqlCommand command = new SqlCommand("SELECT dbo.extPropDefValueGetTranslation(@ExtPropDefValueId, @Lng)", conn.Connection);
                command.Parameters.Add(new SqlParameter("@ExtPropDefValueId", extPropDefValueId));
                command.Parameters.Add(new SqlParameter("@Lng", DbValue(pLng)));
                var ds = FillDataSet(command);
                conn.CloseConnection();
                return ds;
            }
        }

        /// <summary>
        /// add translation of an extPropDef value
        /// </summary>
        public static int AddTranslation(string pLng, string pTranslation, int extPropDefValueId)
        {
            // Stores a translation for a value. pLng skips DbValue, so a null language sends no
            // @Lng, and a null or empty translation leaves @Translation out entirely. The scalar
            // result is discarded and 1 is returned.
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                // The procedure name has no schema prefix, so SQL Server resolves it against the
                // caller's default schema first.
                SqlCommand command = new SqlCommand("extPropDefValueAddTranslation", conn.Connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@ExtPropDefValueId", extPropDefValueId));
                command.Parameters.Add(new SqlParameter("@Lng", pLng));
                if(!string.IsNullOrEmpty(pTranslation))
                {
                    command.Parameters.Add(new SqlParameter("@Translation", pTranslation));
                }
                command.ExecuteScalar();
                conn.CloseConnection();
            }
            return 1;
        }

    }
}
