/*
 * Two overloads read a project member's registration for an idea from the same stored procedure.
 * The second also sends an event id. Each overload opens and closes its own connection.
 */
using System.Data;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static DataSet GetEventRegistration(int projectMemberId, int ideaId)
        {
            var sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            var sql = "EXEC dbo.ProjectMemberGetEventRegistration" +
                        " @IdeaId=" + ideaId +
                        ", @ProjectMemberId=" + projectMemberId;

            var ds = sqlConn.FillDataSet(sql);

            sqlConn.CloseConnection();
            return ds;
        }
        //***********************************************
        public static DataSet GetEventRegistration(int projectMemberId, int ideaId,int eventId)
        {
            var sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            // Identical to the two-argument overload except for the trailing @EventId argument.
            // The extra space before its comma makes no difference, because EXEC arguments are
            // separated by the commas alone.
            var sql = "EXEC dbo.ProjectMemberGetEventRegistration" +
                        " @IdeaId=" + ideaId +
                        ", @ProjectMemberId=" + projectMemberId +
                        " ,@EventId=" + eventId;

            var ds = sqlConn.FillDataSet(sql);

            sqlConn.CloseConnection();
            return ds;
        }
    }
}
