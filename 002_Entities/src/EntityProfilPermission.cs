/*
 * Maps permission rows that pair an object with an action for a profile; ProfilId is held as a
 * string.
 */
using System;

namespace Entities
{
    public class EntityProfilPermission
    {
        [DataNames("pmrp_id")] public int Id { get; set; }
        [DataNames("pmrole_id")] public string ProfilId { get; set; }
        [DataNames("obj")] public string Object { get; set; }
        [DataNames("action")] public string Action { get; set; }
    }

    /// <summary>
    /// Adds project member, project and nullable creation date fields to the inherited permission
    /// fields.
    /// </summary>
    public class EntityProjectMemberPermission : EntityProfilPermission
    {
        [DataNames("permission_id")] public int PermissionId { get; set; }
        [DataNames("pm_id")] public int ProjectMemberId { get; set; }
        [DataNames("project_id")] public int ProjectId { get; set; }
        [DataNames("cdate")] public DateTime? DateCreation { get; set; }
    }
}
