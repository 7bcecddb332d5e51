/*
 * Counts a member's idea likes as the number of rows in the Result table returned by the stored
 * procedure, so every like row is fetched to take the count.
 */
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static int GetPMemberNbIdeaLikes(int pmemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.PMemberGetIdeaLikes @PMemberId=" + pmemberId;

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS.Tables["Result"].Rows.Count;
        }
    }
}
