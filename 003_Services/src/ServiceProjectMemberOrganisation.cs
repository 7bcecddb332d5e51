/*
 * Lists the project members that Dal.Member.DalPMember reports as not assigned in the given
 * project, mapping each DataSet row to an EntityPMember.
 */
using System.Collections.Generic;
using Entities;

namespace Services
{
    public static class ServiceProjectMemberOrganisation
    {
        public static IEnumerable<EntityPMember> GetNotAssignedProjectMember(int projectId)
        {
            var dataSet = Dal.Member.DalPMember.GetNotAssignedProjectMember(projectId);
            Mapper<EntityPMember> mapper = new Mapper<EntityPMember>();

            return mapper.MapList(dataSet);
        }
    }
}
