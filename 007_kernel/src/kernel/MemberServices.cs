/*
 * Fetches a project's members through DalProject.GetMembers, passing 0 and the project id, and
 * maps the data set into an EntityMember list.
 */
using Dal.Project;
using System.Collections.Generic;
using Entities;
using kernel.Mapping;
using galrovex;

namespace kernel
{
    public static class MemberServices
    {
        public static List<EntityMember> GetMembers(int projectId)
        {
            var oMembersDS = DalProject.GetMembers(0, projectId);
            var mapper = new Mapper<EntityMember>();
            return mapper.MapList(oMembersDS);
        }
    }
}
