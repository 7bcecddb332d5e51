/*
 * Finds the project members of an organisation who have a given job. The format string wraps the
 * organisation id in single quotes, while the job goes through Utils.txt2sql.
 */
using System.Data;
using galrovex;

namespace Dal.Member
{   
    public static partial class DalPMember
    {
        public static DataSet GetProjectMemberByOrganisationAndJob(int OrganisationId, string Job)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            string sql = string.Format("exec [GetProjectMemberByOrganisationAndJob] '{0}' ,  {1}", OrganisationId , Utils.txt2sql(Job));
            DataSet ds = sqlConn.FillDataSet(sql);

            sqlConn.CloseConnection();
            return ds;
        }
    }
}
