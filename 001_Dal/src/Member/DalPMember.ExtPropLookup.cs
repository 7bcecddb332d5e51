/*
 * Finds project members by an extended property key and value. The first method returns all
 * matching rows as a DataSet built from formatted EXEC text. The second calls a procedure that
 * returns a single member id in an output parameter, and it turns failures into a sentinel value
 * instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetProjectMemberIdByExtProp(int projectId, string key, string value)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // The Format arguments are positional: key, value, then project id, matching {0}, {1}
            // and {2}. Reordering them would send the values to the wrong procedure arguments.
            string sql = String.Format(@"exec [GetProjectMembersByExtProp] {0} ,  {1}, {2}", Utils.txt2sql(key), Utils.txt2sql(value), projectId);
            // The finally block closes the connection even when FillDataSet throws, and the
            // exception still reaches the caller.
            try
            {
                return lSQLConn.FillDataSet(sql);
            }
            finally
            {
                lSQLConn.CloseConnection();
            }
        }

        public static int GetMemberIdByExtProp(string extPropKey, string extPropValue, int projectId)
        {
            // The method returns -1 only when an exception is thrown before the output parameter
            // is parsed.
            var memberId = -1;
            SQLConn lSQLConn = null;
            try
            {
                lSQLConn = new SQLConn();
                lSQLConn.OpenConnection();
                SqlCommand lCommand = new SqlCommand("pmemberGetMemberIdByExtProp", lSQLConn.Connection);
                lCommand.CommandType = CommandType.StoredProcedure;

                lCommand.Parameters.Add(new SqlParameter("@ExtPropKey", SqlDbType.NVarChar));
                lCommand.Parameters.Add(new SqlParameter("@ExtPropValue", SqlDbType.NVarChar));
                lCommand.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));

                SqlParameter pMemberId = new SqlParameter("@MemberId", SqlDbType.Int);
                pMemberId.Direction = ParameterDirection.Output;
                lCommand.Parameters.Add(pMemberId);

                lCommand.Parameters["@ExtPropKey"].Value = extPropKey;
                lCommand.Parameters["@ExtPropValue"].Value = extPropValue;
                lCommand.Parameters["@ProjectId"].Value = projectId;

                lCommand.ExecuteNonQuery();

                // When parsing fails, int.TryParse writes 0 into memberId. A NULL output arrives
                // as DBNull, whose ToString is empty, so it yields 0 rather than -1. A found
                // member yields its id.
                int.TryParse(lCommand.Parameters["@MemberId"]?.Value.ToString(), out memberId);

                return memberId;
            }
            catch (Exception)
            {
                return memberId;
            }
            finally
            {
                lSQLConn?.CloseConnection();
            }
        }
    }
}
