/*
 * Reads and writes a project member's roles through stored procedures with typed parameters. Roles
 * are integers that map to ProjectMemberRole; SetRoles takes the raw int. Every method runs inside
 * a using block and swallows exceptions: the reader of members returns the DataSet as filled so
 * far, GetRoles returns role 0, and the writers return false.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using kernel.Enums;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static DataSet GetProjectMembersByRole(int projectId, ProjectMemberRole role)
        {
            using (var sqlConn = new SQLConn())
            {
                var ds = new DataSet();
                sqlConn.OpenConnection();

                var cmd = new SqlCommand("GetProjectMembersByRole", sqlConn.Connection)
                {
                    CommandType = CommandType.StoredProcedure
                };
                // The role enum is sent as its integer value.
                cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
                cmd.Parameters.Add(new SqlParameter("@Role", (int)role));

                try
                {
                    var da = new SqlDataAdapter { SelectCommand = cmd };
                    // SqlDataAdapter.Fill runs the procedure on the connection opened above; any
                    // exception leaves ds as filled so far and is ignored.
                    da.Fill(ds);
                }
                catch (Exception)
                {
                    // ignored
                }

                sqlConn.CloseConnection();
                return ds;
            }
        }

        public static bool SetRoles(int projectMemberId, int roles)
        {
            using (var sqlConn = new SQLConn())
            {
                var ds = new DataSet();
                sqlConn.OpenConnection();

                var cmd = new SqlCommand("SaveProjectMemberRoles", sqlConn.Connection)
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.Add(new SqlParameter("@ProjectMemberId", projectMemberId));
                cmd.Parameters.Add(new SqlParameter("@Role", roles));

                try
                {
                    // The early return skips CloseConnection; leaving the using block then
                    // disposes the SQLConn.
                    cmd.ExecuteNonQuery();
                    return true;
                }
                catch (Exception)
                {
                    // ignored
                }

                sqlConn.CloseConnection();
                return false;
            }
        }

        public static ProjectMemberRole GetRoles(int projectMemberId)
        {
            using (var sqlConn = new SQLConn())
            {
                var ds = new DataSet();
                sqlConn.OpenConnection();

                var cmd = new SqlCommand("GetProjectMemberRoles", sqlConn.Connection)
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.Add(new SqlParameter("@ProjectMemberId", projectMemberId));

                try
                {
                    var da = new SqlDataAdapter { SelectCommand = cmd };
                    da.Fill(ds);
                    if (Utils.IsDataSetValid(ds))
                    {
                        // Only the Role column of the first row is read, and only after
                        // Utils.IsDataSetValid accepts the DataSet. A value that does not parse as
                        // int leaves tempRole at 0, so the result is role 0.
                        int.TryParse(ds.Tables[0].Rows[0]["Role"]?.ToString(), out int tempRole);
                        // The cast accepts any int, whether or not it names a member of
                        // ProjectMemberRole.
                        return (ProjectMemberRole)tempRole;
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                sqlConn.CloseConnection();
                //default role
                return 0;
            }
        }

        public static bool DeleteRole(int projectMemberId)
        {
            using (var sqlConn = new SQLConn())
            {
                var ds = new DataSet();
                sqlConn.OpenConnection();

                var cmd = new SqlCommand("DeleteRole", sqlConn.Connection)
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.Add(new SqlParameter("@ProjectMemberId", projectMemberId));

                try
                {
                    // A result of true means only that ExecuteNonQuery did not throw.
                    cmd.ExecuteNonQuery();
                    return true;
                }
                catch (Exception)
                {
                    // ignored
                }

                sqlConn.CloseConnection();
                return false;
            }
        }
    }
}
