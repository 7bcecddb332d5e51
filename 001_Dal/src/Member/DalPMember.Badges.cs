/*
 * Fetches the badges a member has won by running a stored procedure, with the member id appended
 * to the EXEC text, and returns the DataSet as filled.
 */
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static DataSet GetBadges(int pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.GetBadgeWinByMember" +
                                        " @MemberId=" + pMemberId;

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;


        }
    }
}
