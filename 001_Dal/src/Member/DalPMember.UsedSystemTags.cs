/*
 * Returns the system tags used in a project for a member, with a row count sent to the procedure.
 * An optional guest-mode flag is appended only when enabled.
 */
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static DataSet GetUsedSystemTags(int rowCount, int projectId, int projectMemberId, bool guestmodeSessionEnabled = false)
        {
            var lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetUsedSystemTags " +
                                        " @ProjectId=" + projectId +
                                        ", @RowCount=" + rowCount +
                                        ", @ProjectMemberId=" + projectMemberId;
            // Interpolating the bool writes True, so the appended text is always
            // ",@GuestMode=True"; when the flag is false, the argument is left out.
            if (guestmodeSessionEnabled)                                        
                lSQL += $",@GuestMode={guestmodeSessionEnabled}";

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }
    }
}
