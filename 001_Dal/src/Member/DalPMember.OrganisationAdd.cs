/*
 * Links a project member to an organisation with a role by running EXEC text through
 * SQLConn.ExecuteNonQuery. The role is a plain int appended as is, and no result is returned to
 * show whether anything changed.
 */
using System;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        //****************************************************************************
        //*     Add an organisation to a project member
        //****************************************************************************
        public static void AddOrganisation(int pOrgId, Int32 pMemberId, int role)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.PMemberAddOrganisation @PMId=" + pMemberId + ", @OrgId=" + pOrgId + ", @Role=" + role;
            lSQLConn.ExecuteNonQuery(lSQL);

            lSQLConn.CloseConnection();
        }
    }
}
