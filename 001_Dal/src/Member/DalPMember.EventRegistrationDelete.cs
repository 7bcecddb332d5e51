/*
 * Deletes one event registration through a parameterised stored procedure call and returns the
 * count that ExecuteNonQuery reports.
 */
using System.Data;
using System.Data.SqlClient;
using galrovex;
namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static int DeleteEventRegistration(int messageId, int projectMemberId)
        {
            var lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            var lCommand = new SqlCommand("DeleteEventRegistration", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@MessageId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@ProjectMemberId", SqlDbType.Int));

            lCommand.Parameters["@MessageId"].Value = messageId;
            lCommand.Parameters["@ProjectMemberId"].Value = projectMemberId;
            // ExecuteNonQuery returns the number of rows affected. This can be 0 when nothing
            // matched, or -1 when the procedure sets NOCOUNT on, so the value is a row count
            // rather than a strict success flag.
            var result = lCommand.ExecuteNonQuery();

            lSQLConn.CloseConnection();
            return result;
        }
    }
}
