/*
 * Wraps the stored procedures that link resources to project members acting as their referents.
 * Each method opens its own SQLConn, runs one call and closes the connection before returning, so
 * no connection is shared between calls. The reads fill and return a DataSet. Create returns the
 * new link id through an output parameter. Delete runs an EXEC statement built as text.
 */
using System.Data;
using galrovex;
using System.Data.SqlClient;

namespace Dal
{
    public static class DalResourceReferents
    {
        /// <summary>
        /// Runs ResourceReferentsGetAllByResourceId and returns whatever result sets it produces,
        /// with one table per result set.
        /// </summary>
        public static DataSet GetAllByResourceId(int resourceId)
        {
            DataSet ds = new DataSet();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myCmd = new SqlCommand("ResourceReferentsGetAllByResourceId", conn.Connection);
            myCmd.Parameters.Add(new SqlParameter("@ResourceId", resourceId));
            myCmd.CommandType = CommandType.StoredProcedure;
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = myCmd;
            da.Fill(ds);

            conn.CloseConnection();
            return ds;
        }

        public static int Create(int resourceId, int projectMemberId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myCmd = new SqlCommand("ResourceReferentsCreate", conn.Connection)
                                {
                                    CommandType = CommandType.StoredProcedure,
                                    Parameters =
                                        {
                                            new SqlParameter("@ResourceId", SqlDbType.Int),
                                            new SqlParameter("@ProjectMemberId", SqlDbType.Int)
                                        }
                                };
            // The output parameter is added after the two inputs; the later lookups are by name,
            // so their order does not affect the values sent.
            SqlParameter ret = new SqlParameter("@ResourceReferentsId", SqlDbType.Int);
            ret.Direction = ParameterDirection.Output;
            myCmd.Parameters.Add(ret);
            myCmd.Parameters["@ResourceId"].Value = resourceId;
            myCmd.Parameters["@ProjectMemberId"].Value = projectMemberId;
            myCmd.ExecuteNonQuery();
            int resourceReferentsId;
            // If the procedure leaves the output unset, the value is DBNull, TryParse fails and 0
            // is returned instead of an id.
            int.TryParse(myCmd.Parameters["@ResourceReferentsId"].Value.ToString(), out resourceReferentsId);

            conn.CloseConnection();

            return resourceReferentsId;
        }

        public static int Delete(int resourceReferentsId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string req = "EXEC dbo.ResourceReferentsDelete @ResourceReferentsId=" + resourceReferentsId;
            conn.ExecuteNonQuery(req);
            conn.CloseConnection();

            // The result is the constant 1; the count returned by conn.ExecuteNonQuery is not
            // read.
            return 1;
        }

        /// <summary>
        /// Takes no filter and returns every row that ResourceReferentsGetAll yields.
        /// </summary>
        public static DataSet GetAll()
        {
            DataSet ds = new DataSet();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myCmd = new SqlCommand("ResourceReferentsGetAll", conn.Connection) {CommandType = CommandType.StoredProcedure};
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = myCmd;
            da.Fill(ds);

            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Lists the resources for which a member is referent, passing the trash flag and an
        /// extended-property key/value pair through to the procedure unchanged.
        /// </summary>
        public static DataSet GetAllResourcesByReferentId(int projectMemberId, bool excludeTrash, string key, string value)
        {
            DataSet ds = new DataSet();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myCmd = new SqlCommand("GetAllResourcesByReferentId", conn.Connection) { CommandType = CommandType.StoredProcedure };
            myCmd.Parameters.Add(new SqlParameter("@ProjectMemberId", projectMemberId));
            myCmd.Parameters.Add(new SqlParameter("@ExcludeTrash", excludeTrash));
            myCmd.Parameters.Add(new SqlParameter("@ResourceExtProp", key));
            myCmd.Parameters.Add(new SqlParameter("@ResourceExtPropValue", value));
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = myCmd;
            da.Fill(ds);

            conn.CloseConnection();
            return ds;
        }
    }
}
