/*
 * Reads and writes extended property definitions, their values and label translations. It does
 * this through stored procedures, a few text commands and one scalar function, all run through
 * galrovex.SQLConn. Each public method opens its own connection, builds a command on
 * conn.Connection, runs it and closes the connection, so calls share no state. Reads return an
 * untyped DataSet, filled either by the private FillDataSet helper or by the connection's own
 * FillDataSet; writes return a status or an id. Most string arguments pass through DbValue, so a
 * null is sent as SQL NULL rather than being left out.
 */
using Entities;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Dal.ExtProp
{
    public static class DalExtPropDef
    {
        /// <summary>
        /// Runs the command through a SqlDataAdapter and returns every result set it yields as a
        /// table of a new DataSet (Table, Table1, …). The caller's connection is already open, so
        /// Fill leaves it open and the caller still has to close it.
        /// </summary>
        private static DataSet FillDataSet(SqlCommand command)
        {
            var ds = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = command;
            ada.Fill(ds);
            return ds;
        }

        /// <summary>
        /// Turns a null string into DBNull.Value and passes any other string unchanged. This
        /// matters because a SqlParameter whose Value is null sends no value at all. The procedure
        /// would then fall back to its own parameter default, or fail with a missing-parameter
        /// error, instead of receiving NULL.
        /// </summary>
        private static object DbValue(string value)
        {
            return (object)value ?? DBNull.Value;
        }

        /// <summary>
        /// Looks up one definition by id, with its text in language lng. A null lng is still sent,
        /// as NULL, unlike LoadByKey, which leaves the parameter out.
        /// </summary>
        public static DataSet Load(int pExtPropDefId, string lng)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("dbo.extpropdefGetInfo", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@ExtPropDefId", pExtPropDefId));
            command.Parameters.Add(new SqlParameter("@lng", DbValue(lng)));
            var ds = FillDataSet(command);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Finds a definition by key within one project. The using block disposes the connection
        /// even if the query throws; on the normal path CloseConnection runs first.
        /// </summary>
        public static DataSet LoadByKey(string key, int projectId, string lng = null)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand command = new SqlCommand("dbo.extpropdefGetInfo2", conn.Connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@ExtPropDefKey", DbValue(key)));
                command.Parameters.Add(new SqlParameter("@ProjectId", projectId));
                // @lng is added only for a non-empty language, so a null or empty lng sends no
                // @lng at all rather than NULL.
                if(!string.IsNullOrEmpty(lng))
                {
                    command.Parameters.Add(new SqlParameter("@lng", lng));
                }
                var ds = FillDataSet(command);
                conn.CloseConnection();
                return ds;              
            }
        }
		
		/// <summary>
		/// Key-and-project lookup through extpropdefGetInfokeyLower instead of extpropdefGetInfo2,
		/// with no language parameter.
		/// </summary>
		public static DataSet LoadByKeyLower(string key, int projectId)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand command = new SqlCommand("dbo.extpropdefGetInfokeyLower", conn.Connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@ExtPropDefKey", DbValue(key)));
                command.Parameters.Add(new SqlParameter("@ProjectId", projectId));
                var ds = FillDataSet(command);
                conn.CloseConnection();
                return ds;
            }
        }

        /// <summary>
        /// Looks up a definition by its external id within a project; a null extId is sent as NULL.
        /// </summary>
        public static DataSet LoadByExtId(string extId, int projectId)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand command = new SqlCommand("dbo.extpropdefGetByExtId", conn.Connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@ExtId", DbValue(extId)));
                command.Parameters.Add(new SqlParameter("@ProjectId", projectId));
                var ds = FillDataSet(command);
                conn.CloseConnection();
                return ds;
            }
        }

        /// <summary>
        /// Looks up a definition by its label text within a project for the given language; both
        /// strings go through DbValue.
        /// </summary>
        public static DataSet LoadByLabel(string label, int projectId, string lng)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand command = new SqlCommand("dbo.extpropdefGetByLabel", conn.Connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@Label", DbValue(label)));
                command.Parameters.Add(new SqlParameter("@ProjectId", projectId));
                command.Parameters.Add(new SqlParameter("@lng", DbValue(lng)));
                var ds = FillDataSet(command);
                conn.CloseConnection();
                return ds;
            }
        }

        /// <summary>
        /// Runs the drop procedure through the connection's own ExecuteNonQuery, with the integer
        /// id written into the statement text. Returns true when the reported count is zero or
        /// more: for example 1 gives true, 0 gives true and -1 gives false.
        /// </summary>
        public static bool Drop(int extPropDefId)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.projectDropExtPropDef @ExtPropDefId=" + extPropDefId;
            var iRet = conn.ExecuteNonQuery(request);
            conn.CloseConnection();
            return iRet >= 0;
        }

        /// <summary>
        /// Lists the values of one definition using the connection's FillDataSet on a statement
        /// string, not the private FillDataSet helper.
        /// </summary>
        public static DataSet GetValues(int extPropDefId)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.extpropdefGetValues @ExtPropDefId=" + extPropDefId;
            var ds = conn.FillDataSet(request);
            conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Fetches values by value key rather than by definition id. key.ToString() throws
        /// NullReferenceException for a null key before any query runs, and the adapter fill below
        /// repeats FillDataSet inline.
        /// </summary>
        public static DataSet GetValues(string key)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("dbo.getExtPropDefValueByKey", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@Epdv_Key", key.ToString()));
            var ds = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = command;
            ada.Fill(ds);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Writes every field of the entity to extpropdefUpdate. Key, Type and Label are cut to 50,
        /// 11 and 255 characters, so a 60-character key is sent as its first 50; if any of the
        /// three is null, NullReferenceException is thrown. Returns 1 once the command completes,
        /// whatever the row count, and SQL errors propagate as exceptions.
        /// </summary>
        public static int Update(EntityExtPropDef extPropDef)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand command = new SqlCommand("dbo.extpropdefUpdate", conn.Connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@ExtPropDefId", extPropDef.ExtPropDefId));
                command.Parameters.Add(new SqlParameter("@epd_key", extPropDef.Key.Substring(0, Math.Min(50, extPropDef.Key.Length))));
                command.Parameters.Add(new SqlParameter("@epd_type", extPropDef.Type.Substring(0, Math.Min(11, extPropDef.Type.Length))));
                command.Parameters.Add(new SqlParameter("@epd_label", extPropDef.Label.Substring(0, Math.Min(255, extPropDef.Label.Length))));
                command.Parameters.Add(new SqlParameter("@IsIdeaPublic", extPropDef.IsIdeaPublic));
                command.Parameters.Add(new SqlParameter("@IsArticlepublic", extPropDef.IsArticlePublic));
                command.Parameters.Add(new SqlParameter("@IsEventpublic", extPropDef.IsEventPublic));
                command.Parameters.Add(new SqlParameter("@IsPMpublic", extPropDef.IsPMPublic));
                command.Parameters.Add(new SqlParameter("@Mandatory", extPropDef.Mandatory));
                command.Parameters.Add(new SqlParameter("@ForcedInLearn", extPropDef.ForcedInLearn));
                command.Parameters.Add(new SqlParameter("@IsSearchFilter", extPropDef.IsSearchFilter));
                command.Parameters.Add(new SqlParameter("@IsSearchFilterGuest", extPropDef.IsSearchFilterGuest));
                // Kind is sent as its underlying integer value.
                command.Parameters.Add(new SqlParameter("@Kind", (int)extPropDef.Kind));
                command.Parameters.Add(new SqlParameter("@SortOrder", extPropDef.SortOrder));
                command.Parameters.Add(new SqlParameter("@Editable", extPropDef.Editable));
                command.Parameters.Add(new SqlParameter("@DisplayInReport", extPropDef.DisplayInReport));
                // FamilyId and ExtId are sent only when set; otherwise the parameter is absent
                // rather than NULL.
                if (extPropDef.FamilyId.HasValue)
                {
                    command.Parameters.Add(new SqlParameter("@FamilyId", extPropDef.FamilyId.Value));
                }
                if(extPropDef.ExtId != null)
                {
                    command.Parameters.Add(new SqlParameter("@ExtId", extPropDef.ExtId));
                }
                var recordsAffected = command.ExecuteNonQuery();
                conn.CloseConnection();
            }
                return 1;
        }

        public static int AddValue(string pValue, int extPropDefId)
        {
            int val = -1;
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand command = new SqlCommand("extPropDefAddValue", conn.Connection);
                command.CommandType = CommandType.StoredProcedure;
                // The id is sent as its decimal string, so 42 goes as "42" and SQL Server does the
                // conversion.
                command.Parameters.Add(new SqlParameter("@ExtPropDefId", extPropDefId.ToString()));
                command.Parameters.Add(new SqlParameter("@ExtPropDefValue", pValue));
                object o = command.ExecuteScalar();
                if (o != null)
                    int.TryParse(o.ToString(), out val);
                conn.CloseConnection();
            }
            return val;
        }

        /// <summary>
        /// Get translation of Label for an extprop
        /// </summary>
        public static DataSet GetTranslatedLabel(string pLng, int extPropDefId)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            // A plain text command calling a scalar function. The DataSet therefore holds one
            // table with one row and one unnamed column carrying the translation.
            SqlCommand command = new SqlCommand("SELECT dbo.ExtPropDefGetTranslation(@ExtPropDefId, @Lng)", conn.Connection);
            command.Parameters.Add(new SqlParameter("@ExtPropDefId", extPropDefId));
            command.Parameters.Add(new SqlParameter("@Lng", DbValue(pLng)));
            var ds = FillDataSet(command);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// add translation of label for an extPropDef
        /// </summary>
        public static int AddTranslation(string pLng, string pTranslation, int extPropDefId)
        {
            // Stores a translation; both strings go through DbValue, so nulls arrive as NULL.
            // Returns 1 whenever ExecuteNonQuery completes.
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("dbo.ExtPropDefAddTranslation", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@ExtPropDefId", extPropDefId));
            command.Parameters.Add(new SqlParameter("@Lng", DbValue(pLng)));
            command.Parameters.Add(new SqlParameter("@Translation", DbValue(pTranslation)));
            command.ExecuteNonQuery();
            conn.CloseConnection();
            return 1;
        }
    }
}
