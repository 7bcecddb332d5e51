/*
 * Removes the link between a project member and an organisation. It is the counterpart of
 * AddOrganisation, takes only the two ids, and returns nothing to show whether a link was removed.
 */
using System;
using System.Linq;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        //****************************************************************************
        //*     Remove an organisation from a project member
        //****************************************************************************
        public static void RemoveOrganisation(int pOrgId, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.PMemberRemoveOrganisation @PMId=" + pMemberId + ", @OrgId=" + pOrgId;
            lSQLConn.ExecuteNonQuery(lSQL);

            lSQLConn.CloseConnection();
        }
    }
}
