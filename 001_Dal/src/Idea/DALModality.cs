/*
 * Static data-access methods for idea modalities and for the modality/StudioMedia records. Each
 * method creates its own SQLConn, opens it, runs one stored procedure or SQL statement, and closes
 * it on the normal path before returning. Reads return a DataSet, filled either by a
 * SqlDataAdapter over a stored-procedure command or by SQLConn.FillDataSet over an EXEC text.
 * Writes return a new id, a constant, or a success flag. No state is kept between calls, so the
 * methods can be called in any order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;
using Entities;

namespace Dal.Idea
{
    public static class DalModality
    {
        /// <summary>
        /// Generates an IdeaModality object in the database
        /// </summary>
        /// <param name="ideaModality">The EntityIdeaModality object with all the needed data</param>
        /// <returns></returns>
        public static int IdeaModalitySave(EntityIdeaModality ideaModality)
        {
            var returnModalityId = -1;

            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();
            // The entity's fields map one-to-one onto procedure parameters, and the first cell of
            // the procedure's result is read as the new record's id.
            var stId = new SqlCommand("IdeaModalitySave", mySQLConn.Connection)
            {
                CommandType = CommandType.StoredProcedure,
                Parameters =
                {
                    new SqlParameter("@IdeaId", ideaModality.IdeaId),
                    new SqlParameter("@RawData", ideaModality.RawData),
                    new SqlParameter("@GeneratedHtml", ideaModality.GeneratedHtml),
                    new SqlParameter("@TemplateId", ideaModality.TemplateId),
                    new SqlParameter("@AuthorId", ideaModality.AuthorId)
                }
            };
            // TryParse overwrites returnModalityId, so a non-numeric or DBNull scalar yields 0
            // rather than the initial -1. A null scalar, meaning no rows, makes ToString throw.
            Int32.TryParse(stId.ExecuteScalar().ToString(), out returnModalityId);
            mySQLConn.CloseConnection();

            return returnModalityId;
        }

        /// <summary>
        /// Loads a Modality from the DB, if modalityId == null loads all Modalities.
        /// </summary>
        /// <param name="modalityId"></param>
        /// <returns></returns>
        public static DataSet ModalityGet(int? modalityId = null)
        {
            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();
            var cmd = new SqlCommand("ModalityGet", mySQLConn.Connection) { CommandType = CommandType.StoredProcedure };
            // When modalityId is null the parameter is not sent at all, rather than being sent as
            // NULL.
            if (modalityId != null)
            {
                cmd.Parameters.Add(new SqlParameter("@ModalityId", modalityId));
            }
            var ds = new DataSet();

            var sqlDa = new SqlDataAdapter { SelectCommand = cmd };
            // Fill uses the already open connection and leaves it open. Each result set the
            // procedure returns becomes its own table in ds (Table, Table1, and so on).
            sqlDa.Fill(ds);

            mySQLConn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Loads all the modalities of an idea
        /// </summary>
        /// <returns></returns>
        public static DataSet IdeaModalityGetAll(int ideaId, Boolean higherVersion)
        {
            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();
            var cmd = new SqlCommand("IdeaModalityGetAll", mySQLConn.Connection) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.Add(new SqlParameter("@IdeaId", ideaId));
            // higherVersion is sent as a bit flag alongside the idea id.
            cmd.Parameters.Add(new SqlParameter("@HigherVersion", higherVersion));
            var ds = new DataSet();

            var sqlDa = new SqlDataAdapter { SelectCommand = cmd };
            sqlDa.Fill(ds);

            mySQLConn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Get idea modality in html from database
        /// </summary>
        /// <returns></returns>
        public static DataSet IdeaModalityGet(int Id)
        {
            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();
            var cmd = new SqlCommand("IdeaModalityGet", mySQLConn.Connection) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.Add(new SqlParameter("@Id", Id));
            var ds = new DataSet();

            var sqlDa = new SqlDataAdapter { SelectCommand = cmd };
            sqlDa.Fill(ds);

            mySQLConn.CloseConnection();
            return ds;
        }

        public static DataSet LoadAll()
        {
            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();

            // This runs as an EXEC text batch through SQLConn.FillDataSet, not as a
            // stored-procedure SqlCommand.
            string storedProc = "EXEC dbo.StudioMediaGetAll";

            var dsResult = mySQLConn.FillDataSet(storedProc);

            mySQLConn.CloseConnection();

            return dsResult;
        }

        public static DataSet LoadByExtId(string ExtId)
        {
            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();

            var cmd = new SqlCommand("dbo.StudioMediaGetByExtId", mySQLConn.Connection) { CommandType = CommandType.StoredProcedure };
            // A null ExtId is sent as DBNull.Value. A SqlParameter whose Value is null counts as
            // not supplied, whereas DBNull sends SQL NULL.
            cmd.Parameters.Add(new SqlParameter("@ExtId", (object)ExtId ?? DBNull.Value));

            var dsResult = new DataSet();
            var sqlDa = new SqlDataAdapter { SelectCommand = cmd };
            sqlDa.Fill(dsResult);

            mySQLConn.CloseConnection();

            return dsResult;
        }

        public static DataSet StudioMediaGetInfo(int Id)
        {
            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();

            // The id is written straight into the EXEC text. For example, Id 42 gives "EXEC
            // dbo.StudioMediaGetInfo @Id=42".
            string storedProc = "EXEC dbo.StudioMediaGetInfo @Id=" + Id.ToString();

            var dsResult = mySQLConn.FillDataSet(storedProc);

            mySQLConn.CloseConnection();

            return dsResult;
        }

        public static int Create(string name, int kind, string view, bool enabled)
        {
            int ret = -1;
            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();
            var cmd = new SqlCommand("StudioMediaCreate", mySQLConn.Connection)
            {
                CommandType = CommandType.StoredProcedure
            };

            // A size of -1 declares the parameter as varchar(max).
            cmd.Parameters.Add(new SqlParameter("@Name", SqlDbType.VarChar, -1));
            cmd.Parameters.Add(new SqlParameter("@Kind", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@View", SqlDbType.VarChar, -1));
            cmd.Parameters.Add(new SqlParameter("@Enabled", SqlDbType.Int));

            // The procedure fills this output parameter with the new row's id, and it is read only
            // after ExecuteNonQuery completes.
            SqlParameter prParam = new SqlParameter("@Id", SqlDbType.Int);
            prParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(prParam);

            cmd.Parameters["@Name"].Value = name;
            cmd.Parameters["@Kind"].Value = kind;
            cmd.Parameters["@View"].Value = view;
            // The bool is converted to 1 or 0 because @Enabled is declared as SqlDbType.Int.
            if (enabled)
            {
                cmd.Parameters["@Enabled"].Value = 1;
            }
            else
            {
                cmd.Parameters["@Enabled"].Value = 0;
            }

            // Any exception from the execute or the parse is caught, so ret stays -1 and the
            // connection is still closed below.
            try
            {
                cmd.ExecuteNonQuery();
                ret = int.Parse(cmd.Parameters["@Id"].Value.ToString());
            }
            catch (Exception) { }

            mySQLConn.CloseConnection();
            return ret;
        }

        public static int Update(int Id, string name, int kind, string view, string url, int position, bool enabled, bool displayAsMedia, string thumbnail, string extId)
        {
            // Numbers and flags are written into the SQL text, while string columns go through
            // parameters. For example, kind 2, position 5, enabled true and displayAsMedia false
            // give ", Kind = 2, ... Position = 5, Enabled = 1, DisplayAsMedia = 0".
            string SQL = "UPDATE dbo.Modality SET " +
                "  Name = @Name" +
                ", Kind = " + kind.ToString() +
                ", [View] = @View" +
                ", Url = @Url" +
                ", Position = " + position.ToString() +
                ", Enabled = " + (enabled ? "1" : "0") +
                ", DisplayAsMedia = " + (displayAsMedia ? "1" : "0") +
                ", Thumbnail = @Thumbnail";
            bool hasExtId = false;
            // ext_id is changed only when extId holds non-whitespace text. Null, "" or "  " leave
            // the column as it is.
            if (extId != null && !string.IsNullOrWhiteSpace(extId.ToString()))
            {
                SQL += ", ext_id = @ExtId";
                hasExtId = true;
            }

            // The WHERE clause is appended last, after the optional ext_id assignment.
            SQL += " WHERE Id = " + Id.ToString();

            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();
            var cmd = new SqlCommand(SQL, mySQLConn.Connection) { CommandType = CommandType.Text };
            // Null strings become DBNull.Value, so those columns are set to SQL NULL instead of
            // the parameter going missing.
            cmd.Parameters.Add(new SqlParameter("@Name", (object)name ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@View", (object)view ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@Url", (object)url ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@Thumbnail", (object)thumbnail ?? DBNull.Value));
            // @ExtId is added only when the SET clause references it.
            if (hasExtId)
            {
                cmd.Parameters.Add(new SqlParameter("@ExtId", extId));
            }
            cmd.ExecuteNonQuery();
            mySQLConn.CloseConnection();

            // The method returns 1 whatever the affected row count, and errors surface as
            // exceptions from ExecuteNonQuery.
            return 1;
        }

        public static bool Delete(int Id)
        {
            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();

            // For example, Id 7 gives "EXEC dbo.StudioMediaDelete @Id=7".
            string storedProc = "EXEC dbo.StudioMediaDelete @Id=" + Id.ToString();

            int exec = mySQLConn.ExecuteNonQuery(storedProc);

            mySQLConn.CloseConnection();

            // Any non-negative result from SQLConn.ExecuteNonQuery, including 0, counts as
            // success.
            return exec >= 0;
        }
    }
}
