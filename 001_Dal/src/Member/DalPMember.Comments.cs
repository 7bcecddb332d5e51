/*
 * Reads a member's comments through one stored procedure. One method returns the whole DataSet and
 * the other only counts its rows; both build the same EXEC text.
 */
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static int GetNbComments(int pmemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetAllComments @PMemberId=" + pmemberId;

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            // Counting fetches every comment row to the client and then takes Rows.Count of the
            // table named Result.
            return lDS.Tables["Result"].Rows.Count;
        }
        public static DataSet GetAllComments(int pmemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetAllComments @PMemberId=" + pmemberId;

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }
    }
}
