/*
 * Lists the members of a project that the procedure reports as not assigned to an organisation,
 * passing only the project id.
 */
using System.Data;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static DataSet GetNotAssignedProjectMember(int projectId)
        {
            var sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            var sql = "EXEC dbo.ProjectMemberNotAssignedToOrganisation" +
                        " @ProjectId=" + projectId;

            var ds = sqlConn.FillDataSet(sql);

            sqlConn.CloseConnection();
            return ds;
        }
    }
}
