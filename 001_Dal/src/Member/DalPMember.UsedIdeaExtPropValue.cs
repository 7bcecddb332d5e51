/*
 * Returns the distinct values of one idea extended-property key among ideas of a project that
 * GetIdeaForPMember returns for the member. The query is a plain SELECT built in code rather than
 * a procedure call, with the key passed through Utils.txt2sql.
 */
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static DataSet GetUsedIdeaExtPropValue(int pmemberId, int projectId,string epkey)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "SELECT DISTINCT ep_value from IdeaExtProp iep " +
                            " INNER JOIN Idea i ON iep.idea_id = i.idea_id " +
                            " INNER JOIN dbo.GetIdeaForPMember(" + pmemberId + ") pmi ON i.idea_id = pmi.idea_id " +
                            " WHERE project_id = " + projectId + " AND iep.ep_key = " + Utils.txt2sql(epkey);
            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }
    }
}
