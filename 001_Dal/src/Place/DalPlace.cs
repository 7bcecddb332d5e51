/*
 * Looks up places, links them to messages and maintains place records, each call using its own
 * SQLConn. The read methods run one stored procedure and return the resulting DataSet. They do so
 * through a SqlCommand and SqlDataAdapter or as EXEC text passed to SQLConn.FillDataSet.
 * PlaceAddTo and PlaceDeleteFrom add and remove message links through PlaceMessageSave and
 * PlaceMessageDelete. Create, Update and Delete handle the places themselves, and every method but
 * Delete opens and closes the connection explicitly.
 */
using System;
using System.Data;
using galrovex;
using kernel.Enums;
using System.Data.SqlClient;

namespace Dal.Place
{
    public static class DalPlace
    {
        public static System.Data.DataSet GetPlace(int? messageId, PlaceType type)
        {
            System.Data.DataSet lPlace = new System.Data.DataSet();
            galrovex.SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            SqlCommand fSQLCmd = new SqlCommand("PlaceGet", fSQL_Connection.Connection);
            fSQLCmd.CommandType = CommandType.StoredProcedure;
            // With no messageId the @MessageId parameter is left out of the call entirely rather
            // than sent as NULL; @Type is always sent, as the enum's int value.
            if (messageId.HasValue)
            {
                fSQLCmd.Parameters.Add(new SqlParameter("@MessageId", messageId.Value));
            }
            fSQLCmd.Parameters.Add(new SqlParameter("@Type", (int)type));


            SqlDataAdapter fSQLAdapter = new SqlDataAdapter();

            fSQLAdapter.SelectCommand = fSQLCmd;
            // Filling without a table name gives the result sets the default names Table, Table1
            // and so on, unlike the Result name used for messages.
            fSQLAdapter.Fill(lPlace);

            fSQL_Connection.CloseConnection();

            return lPlace;
        }

        public static System.Data.DataSet Get(int id)
        {
            System.Data.DataSet lPlace = new System.Data.DataSet();
            galrovex.SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();
            SqlCommand fSQLCmd = new SqlCommand("PlaceGetInfo", fSQL_Connection.Connection);
            fSQLCmd.CommandType = CommandType.StoredProcedure;
            // The (name, value) constructor infers the SQL type from the value, here Int from the
            // int id.
            SqlParameter x = new SqlParameter("@Id", id);
            fSQLCmd.Parameters.Add(x);

            SqlDataAdapter fSQLAdapter = new SqlDataAdapter();

            fSQLAdapter.SelectCommand = fSQLCmd;
            fSQLAdapter.Fill(lPlace);

            fSQL_Connection.CloseConnection();
            return lPlace;
        }

        /// <summary>
        /// Finds a place by its external id within one project; both values go in as parameters
        /// with inferred types, the string as NVarChar.
        /// </summary>
        public static System.Data.DataSet GetByExtId(string extId, int projectId)
        {
            System.Data.DataSet lPlace = new System.Data.DataSet();
            galrovex.SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();
            SqlCommand fSQLCmd = new SqlCommand("PlaceGetByExtId", fSQL_Connection.Connection);
            fSQLCmd.CommandType = CommandType.StoredProcedure;
            fSQLCmd.Parameters.Add(new SqlParameter("@ExtId", extId));
            fSQLCmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));

            SqlDataAdapter fSQLAdapter = new SqlDataAdapter();

            fSQLAdapter.SelectCommand = fSQLCmd;
            fSQLAdapter.Fill(lPlace);

            fSQL_Connection.CloseConnection();
            return lPlace;
        }

        public static System.Data.DataSet GetPlaceByName(string placeName, PlaceType type)
        {
            System.Data.DataSet lPlace = new System.Data.DataSet();
            galrovex.SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();
            SqlCommand fSQLCmd = new SqlCommand("PlaceGetByName", fSQL_Connection.Connection);
            fSQLCmd.CommandType = CommandType.StoredProcedure;
            SqlParameter pName = new SqlParameter("@Name", placeName);
            fSQLCmd.Parameters.Add(pName);
            fSQLCmd.Parameters.Add(new SqlParameter("@Type", (int)type));

            SqlDataAdapter fSQLAdapter = new SqlDataAdapter();

            fSQLAdapter.SelectCommand = fSQLCmd;
            fSQLAdapter.Fill(lPlace);

            fSQL_Connection.CloseConnection();
            return lPlace;
        }

        public static int PlaceAddTo(int messageId, int placeId)
        {
            int result = -1;

            galrovex.SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            SqlCommand cmd = new SqlCommand("PlaceMessageSave", fSQL_Connection.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@MessageId", messageId));
            cmd.Parameters.Add(new SqlParameter("@PlaceId", placeId));
            // ExecuteScalar gives the first column of the first row and its string form is parsed,
            // so a result of 42 returns 42 while a DBNull or non-numeric value returns 0. With no
            // rows at all ExecuteScalar returns null and ToString throws NullReferenceException.
            var res = cmd.ExecuteScalar().ToString();
            // TryParse always assigns result, 0 on failure, so the -1 set above never reaches the
            // caller.
            int.TryParse(res, out result);
            fSQL_Connection.CloseConnection();
            return result;
        }

        public static void PlaceDeleteFrom(int messageId, int? type)
        {
            galrovex.SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            SqlCommand cmd = new SqlCommand("PlaceMessageDelete", fSQL_Connection.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@MessageId", messageId));
            
            // @Type is sent only when a type is given; otherwise the procedure is called with
            // @MessageId alone.
            if (type.HasValue)
            {
                cmd.Parameters.Add(new SqlParameter("@Type", type.Value));
            }
            cmd.ExecuteNonQuery();

            fSQL_Connection.CloseConnection();
        }

        /// <summary>
        /// Unlike GetPlace, the type arrives as a plain int and is always sent, next to the idea
        /// id.
        /// </summary>
        public static System.Data.DataSet GetByIdea(int ideaId, int type)
        {
            System.Data.DataSet ds = new System.Data.DataSet();

            var fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            SqlCommand cmd = new SqlCommand("PlaceGetByIdea", fSQL_Connection.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@IdeaId", ideaId));
            cmd.Parameters.Add(new SqlParameter("@Type", type));

            SqlDataAdapter fSQLAdapter = new SqlDataAdapter();
            fSQLAdapter.SelectCommand = cmd;
            fSQLAdapter.Fill(ds);

            fSQL_Connection.CloseConnection();
            return ds;
        }

        public static System.Data.DataSet GetRootTemplateTree(int projectId)
        {
            SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            // The project id is formatted into the EXEC text and the tree rows come back through
            // SQLConn.FillDataSet.
            string sql = "EXEC dbo.projectGetRootTemplateTree @ProjectId=" + projectId.ToString();

            DataSet ds = fSQL_Connection.FillDataSet(sql);

            fSQL_Connection.CloseConnection();
            return ds;
        }

        public static System.Data.DataSet GetAll(int projectId)
        {
            SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            string sql = "EXEC dbo.PlaceGetList @ProjectId=" + projectId.ToString();

            DataSet ds = fSQL_Connection.FillDataSet(sql);

            fSQL_Connection.CloseConnection();
            return ds;
        }

        public static int Create(string Name, string Address, int capacity, int type, int weight, int projectId)
        {
            int result = -1;
            galrovex.SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            SqlCommand fSQLCmd = new SqlCommand("PlaceCreate", fSQL_Connection.Connection);
            fSQLCmd.CommandType = CommandType.StoredProcedure;

            // Name and Address are non-Unicode VarChar with sizes 50 and 100, and the new place id
            // comes back through the @Id output parameter.
            SqlParameter pName = new SqlParameter("@Name", SqlDbType.VarChar, 50);
            SqlParameter pAddress = new SqlParameter("@Address", SqlDbType.VarChar, 100);
            SqlParameter pCapacity = new SqlParameter("@Capacity", SqlDbType.Int);
            SqlParameter pType = new SqlParameter("@Type", SqlDbType.Int);
            SqlParameter pWeight = new SqlParameter("@Weight", SqlDbType.Int);
            SqlParameter pProjectId = new SqlParameter("@ProjectId", SqlDbType.Int);
            SqlParameter pId = new SqlParameter("@Id", SqlDbType.Int); pId.Direction = ParameterDirection.Output;

            fSQLCmd.Parameters.Add(pName);
            fSQLCmd.Parameters.Add(pAddress);
            fSQLCmd.Parameters.Add(pCapacity);
            fSQLCmd.Parameters.Add(pType);
            fSQLCmd.Parameters.Add(pWeight);
            fSQLCmd.Parameters.Add(pProjectId);
            fSQLCmd.Parameters.Add(pId);

            fSQLCmd.Parameters["@Name"].Value = Name;
            fSQLCmd.Parameters["@Address"].Value = Address;
            fSQLCmd.Parameters["@Capacity"].Value = capacity;
            fSQLCmd.Parameters["@Type"].Value = type;
            fSQLCmd.Parameters["@Weight"].Value = weight;
            fSQLCmd.Parameters["@ProjectId"].Value = projectId;

            try
            {
                fSQLCmd.ExecuteNonQuery();
                // As in message creation, a DBNull @Id makes int.Parse throw and any exception
                // turns into -11; the connection is closed on both paths.
                result = int.Parse(fSQLCmd.Parameters["@Id"].Value.ToString());
            }
            catch (System.Exception)
            {
                result = -11;
            }
            fSQL_Connection.CloseConnection();
            return result;
        }

        public static int Update(int Id, string name, string address, int capacity, int type, int weight, string extId)
        {
            string sql = string.Empty;
            // Every column, ext_id included, is overwritten: ints go into the text directly and
            // strings as parameters, where null becomes DBNull so the column is set to NULL.
            // Create passes no extId, so in this class ext_id is set only here.
            sql = "UPDATE dbo.Place SET " +
                  " Name = @Name" +
                  ", Address = @Address" +
                  ", Capacity = " + capacity.ToString() +
                  ", Type = " + type.ToString() +
                  ", weight = " + weight.ToString() +
                  ", ext_id = @ExtId" +
                  " WHERE Id = " + Id.ToString();

            galrovex.SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();
            SqlCommand fSQLCmd = new SqlCommand(sql, fSQL_Connection.Connection);
            fSQLCmd.Parameters.Add(new SqlParameter("@Name", (object)name ?? DBNull.Value));
            fSQLCmd.Parameters.Add(new SqlParameter("@Address", (object)address ?? DBNull.Value));
            fSQLCmd.Parameters.Add(new SqlParameter("@ExtId", (object)extId ?? DBNull.Value));
            fSQLCmd.ExecuteNonQuery();
            fSQL_Connection.CloseConnection();
            // Returns 1 without looking at how many rows matched Id.
            return 1;
        }

        public static int Delete(int Id)
        {
            // SQLConn is disposed when the block ends, including when ExecuteNonQuery throws; this
            // method never calls OpenConnection or CloseConnection and leaves connection handling
            // to SQLConn.
            using (SQLConn conn = new SQLConn())
            {
                string sql = "EXEC dbo.PlaceDelete @Id=" + Id.ToString();
                conn.ExecuteNonQuery(sql);
                // Returning from inside the using still runs Dispose before control leaves; the
                // count from ExecuteNonQuery is ignored.
                return 1;
            }
        }
    }
}
