/*
 * Runs the competency evaluation procedure for a member. The competency list is a single string
 * passed through Utils.txt2sql before it is appended, so the procedure decides how the list is
 * parsed.
 */
using System.Data;
using galrovex;
using Dal;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static DataSet GetCompetenciesEvaluation(string CompetencyList, int pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetCompetenciesEvaluation" +
                " @PMId=" + pMemberId +
                ", @CompetencyList=" + Utils.txt2sql(CompetencyList);

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

    }
}
