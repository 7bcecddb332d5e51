/*
 * Stores and reads summary homework responses, plus the documents attached to an object. Reads
 * build EXEC text from int arguments and return the DataSet filled by the SQLConn wrapper. Create
 * and Update use parameterized stored procedure commands and report failure through return values
 * instead of exceptions. Each method disposes its connection through a using block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Entities;

namespace Dal
{
    public static class DalSummayHomeworkResponse
    {
        public static DataSet Get(int Id)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                string sql = "EXEC dbo.SummayHomeworkResponseById @Id=" + Id;
                DataSet ds = conn.FillDataSet(sql);
                conn.CloseConnection();
                return ds;
            }
        }

        public static DataSet Get(int ProjectMemberId, int ResourceId)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                string sql = "EXEC dbo.SummayHomeworkResponseByPMemberIdAndResourceId @ProjectMemberId=" + ProjectMemberId + ", @ResourceId=" + ResourceId;
                DataSet ds = conn.FillDataSet(sql);
                conn.CloseConnection();
                return ds;
            }
        }

        /// <summary>
        /// Inserts a response and returns its new id, or -11 if executing the command or parsing
        /// the output throws.
        /// </summary>
        public static int Create(SummaryHomeworkResponse SummayHomeworkResponse)
        {
            int id = -1;
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand myCmd = new SqlCommand("SummayHomeworkResponseAdd", conn.Connection);
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.Parameters.Add(new SqlParameter("@ProjectMemberId", System.Data.SqlDbType.Int));
                myCmd.Parameters.Add(new SqlParameter("@ResourceId", System.Data.SqlDbType.Int));
                myCmd.Parameters.Add(new SqlParameter("@ResponseText", System.Data.SqlDbType.VarChar));
                // Values are assigned by index 0 to 4 below, so this add order fixes which
                // property lands in which parameter.
                myCmd.Parameters.Add(new SqlParameter("@Status", System.Data.SqlDbType.Int));
                myCmd.Parameters.Add(new SqlParameter("@SubmitDateTime", System.Data.SqlDbType.DateTime));
                SqlParameter s = new SqlParameter("@Id", System.Data.SqlDbType.Int);
                s.Direction = ParameterDirection.Output;
                myCmd.Parameters.Add(s);
                myCmd.Parameters[0].Value = SummayHomeworkResponse.ProjectMemberId;
                myCmd.Parameters[1].Value = SummayHomeworkResponse.ResourceId;
                myCmd.Parameters[2].Value = SummayHomeworkResponse.ResponseText;
                myCmd.Parameters[3].Value = SummayHomeworkResponse.Status;
                myCmd.Parameters[4].Value = SummayHomeworkResponse.SubmitDateTime;
                try
                {
                    myCmd.ExecuteNonQuery();
                    // A DBNull output makes int.Parse throw, which the catch turns into -11.
                    id = int.Parse(myCmd.Parameters["@Id"].Value.ToString());
                }
                catch (Exception)
                {
                    // Every path that reaches the return has set id, either from the parse or
                    // here, so -1 is not returned.
                    id = -11; //erreur
                }
                finally
                {
                    conn.CloseConnection();
                }
            }
            return id;
        }

        /// <summary>
        /// Updates the text, status and submit time of an existing response. It returns true on
        /// success and false when the command throws.
        /// </summary>
        public static bool Update(SummaryHomeworkResponse SummayHomeworkResponse)
        {
            bool result = false;
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand myCmd = new SqlCommand("SummayHomeworkResponseUpdate", conn.Connection);
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.Parameters.Add(new SqlParameter("@Id", System.Data.SqlDbType.Int));
                myCmd.Parameters.Add(new SqlParameter("@ResponseText", System.Data.SqlDbType.VarChar));
                myCmd.Parameters.Add(new SqlParameter("@Status", System.Data.SqlDbType.Int));
                myCmd.Parameters.Add(new SqlParameter("@SubmitDateTime", System.Data.SqlDbType.DateTime));
                myCmd.Parameters[0].Value = SummayHomeworkResponse.Id;
                myCmd.Parameters[1].Value = SummayHomeworkResponse.ResponseText;
                myCmd.Parameters[2].Value = SummayHomeworkResponse.Status;
                myCmd.Parameters[3].Value = SummayHomeworkResponse.SubmitDateTime;
                try
                {
                    myCmd.ExecuteNonQuery();
                    // The finally block runs CloseConnection before this true is returned.
                    return true;
                }
                catch (Exception)
                {
                    result = false;
                }
                finally
                {
                    conn.CloseConnection();
                }
            }
            return result;
        }

        public static DataSet GetAttachements(int pRowCount, int ObjectId)
        {
            using (var conn = new galrovex.SQLConn())
            {
                // Both ints are placed in the text, e.g. object 12 and count 5 give "EXEC
                // dbo.GetDocumentsByObjectId @ObjectId=12, @RowCount=5".
                string sql = "EXEC dbo.GetDocumentsByObjectId @ObjectId=" + ObjectId + ", @RowCount=" + pRowCount;
                DataSet ds = conn.FillDataSet(sql);
                return ds;
            }
        }
    }
}
