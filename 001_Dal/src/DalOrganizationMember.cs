using System;

using System.Data;
using System.Data.SqlClient;

using galrovex;

using Entities;

namespace Dal
{
  /// <summary>
  /// Static data access for a member's role and status in an organisation.
  /// </summary>
  public static class DalOrganizationMember
  {
    #region Get

    /// <summary>
    /// Reads org_role_id, org_status_id and org_cdate of the member in the organisation.
    /// </summary>
    public static DataSet Load(DTOOrganizationMember member)
    {
      return DalProcedure.GetDataSet("OrganizationMemberGetInfo",
        new SqlParameter("@OrganizationId", SqlDbType.Int) { Value = member.OrganizationId },
        new SqlParameter("@MemberId", SqlDbType.Int) { Value = member.MemberId });
    }

    #endregion Get

    #region Create

    /// <summary>
    /// Adds the member to the organisation with the role; true when a row was written.
    /// </summary>
    public static bool Create(DTOOrganizationMember member)
    {
      return DalProcedure.Execute("OrganizationMemberCreate",
        new SqlParameter("@OrganizationId", SqlDbType.Int) { Value = member.OrganizationId },
        new SqlParameter("@MemberId", SqlDbType.Int) { Value = member.MemberId },
        new SqlParameter("@RoleId", SqlDbType.Int) { Value = (int)member.RoleId }) > 0;
    }

    #endregion Create

    #region Update

    /// <summary>
    /// Writes the role and status; true when a row was written.
    /// </summary>
    public static bool Update(DTOOrganizationMember member)
    {
      return DalProcedure.Execute("OrganizationMemberUpdate",
        new SqlParameter("@OrganizationId", SqlDbType.Int) { Value = member.OrganizationId },
        new SqlParameter("@MemberId", SqlDbType.Int) { Value = member.MemberId },
        new SqlParameter("@RoleId", SqlDbType.Int) { Value = (int)member.RoleId },
        new SqlParameter("@StatusId", SqlDbType.Int) { Value = (int)member.Status }) > 0;
    }

    #endregion Update
  }
}
