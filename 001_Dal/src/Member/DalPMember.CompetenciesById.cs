/*
 * Loads one competency entry for a member by running a stored procedure whose two integer
 * arguments are appended to the EXEC text, member id first and competency id second.
 */
using System.Data;
using galrovex;
using Dal;

namespace Dal.Member
{
    public static partial class DalPMember
    {

        public static DataSet GetCompetenciesById(int pCompetenciesId, int pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetPMCompetenciesById" +
                " @pmid=" + pMemberId +
                ", @CompetenciesId=" + pCompetenciesId;

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }
    }
}
