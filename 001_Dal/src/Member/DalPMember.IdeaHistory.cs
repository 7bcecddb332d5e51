/*
 * Returns a member's idea history for a project. A positive row count uses the FillDataSet
 * overload that takes 0 and the count; 0 or a negative count uses the plain overload.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {

        public static DataSet GetIdeaHistory(Int32 pRowCount, int memberId, int projectId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetIdeaHistory @MemberId=" + memberId + ", @ProjectId=" + projectId;
            DataSet lDS;

            if (pRowCount > 0)
                lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);
            else
                lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }
    }
}
