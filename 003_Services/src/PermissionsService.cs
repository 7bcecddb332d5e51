/*
 * Read-only access to permissions through Dal.DalPermissions. The two list methods each fetch a
 * DataSet and turn its rows into permission entities with a new Mapper. The permission check is
 * handed straight to the DAL.
 */
using System.Collections.Generic;
using Entities;
using System.Web.SessionState;
using log4net;

namespace Services
{
    public static class PermissionsService
    {
        public static IEnumerable<EntityProjectMemberPermission> GetAllPermissionsByProjectMemberId(int projectMemberId, int projectId)
        {
            Mapper<EntityProjectMemberPermission> mapper = new Mapper<EntityProjectMemberPermission>();
            var ds = Dal.DalPermissions.GetAllPermissionsByProjectMemberId(projectMemberId, projectId);

            return mapper.MapList(ds);
        }

        public static IEnumerable<EntityProfilPermission> GetAllPermissionsByProfil(string profilId)
        {
            Mapper<EntityProfilPermission> mapper = new Mapper<EntityProfilPermission>();
            var ds = Dal.DalPermissions.GetAllPermissionsByProfil(profilId);

            return mapper.MapList(ds);
        }

        /// <summary>
        /// Returns the DAL's boolean unchanged. objectList reaches the DAL as one string, so any
        /// splitting or format rules for it live in that DAL call.
        /// </summary>
        public static bool HasPermissionInListObjects(int projectMemberId, string objectList)
        {
            return Dal.DalPermissions.HasPermissionInListObjects(projectMemberId,objectList);
        }
    }
}
