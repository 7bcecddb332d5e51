using galrovex;
using System.Data;
using System.Data.SqlClient;

namespace Dal
{
    public static class DalPermissions
    {
        /// <summary>
        /// Return all Project member info's
        /// </summary>
        /// <param name="projectMemberId">int</param>
        /// <param name="projectId">int</param>
        /// <returns>All Project member info's</returns>
        public static DataSet GetAllPermissionsByProjectMemberId(int projectMemberId, int projectId)
        {
            DataSet ret = new DataSet();

            //Database call
            var conn = new SQLConn();
            conn.OpenConnection();

            var cmd = new SqlCommand("pmemberGetAllPermissions", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            // SqlParameter(string, object) infers the type, and an int 0 here is passed as a
            // value, not as an enum type.
            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            cmd.Parameters.Add(new SqlParameter("@ProjectMemberId", projectMemberId));
            var da = new SqlDataAdapter();
            da.SelectCommand = cmd;
            da.Fill(ret);

            conn.CloseConnection();

            //Return list
            return ret;
        }

        /// <summary>
        /// Return all permissions by profil
        /// </summary>
        /// <param name="profilId">string</param>
        /// <returns>All permissions of the profil</returns>
        public static DataSet GetAllPermissionsByProfil(string profilId)
        {
            DataSet ret = new DataSet();

            //Database call
            var conn = new SQLConn();
            conn.OpenConnection();

            var cmd = new SqlCommand("PermissionGetAllByProfilId", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@ProfilId", profilId));
            var da = new SqlDataAdapter();
            da.SelectCommand = cmd;
            da.Fill(ret);

            conn.CloseConnection();

            //Return list
            return ret;
        }

        /// <summary>
        /// Check whether a project member has a permission on one of the listed objects.
        /// </summary>
        /// <param name="projectMemberId">int</param>
        /// <param name="objectList">string</param>
        /// <returns>True if the member has the permission.</returns>
        public static bool HasPermissionInListObjects(int projectMemberId, string objectList)
        {
            SQLConn conn = new SQLConn();

            conn.OpenConnection();

            var queryString = "SELECT dbo.PermissionCheckInListObjects(@ProjectMemberId,@ObjectList)";

            var cmd = new SqlCommand(queryString, conn.Connection);
            cmd.Parameters.Add(new SqlParameter("@ProjectMemberId", projectMemberId));
            cmd.Parameters.Add(new SqlParameter("@ObjectList", objectList));

            // A NULL function result comes back as DBNull, which is not null, and its text ""
            // makes TryParse give false.
            var result = cmd.ExecuteScalar();

            conn.CloseConnection();

            if (result != null)
            {
                bool hasPermission;
                // bool.TryParse accepts "True" or "False" but not "1", so a SQL bit value read as
                // a bool prints as "True" and still parses.
                bool.TryParse(result.ToString(), out hasPermission);
                return hasPermission;
            }

            // A missing result is treated as no permission.
            return false;
        }
    }
}
