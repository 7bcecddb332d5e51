/*
 * Manages the links between project members and their managers through DalPMemberManager.
 * GetManagers maps rows as EntityPMemberManager, while GetManages returns the managed members as
 * EntityPMember with ServicesPMember delegates attached.
 */
using System.Collections.Generic;
using Dal;
using Entities;

namespace Services
{
    public static class ServicesPMemberManager
    {
        public static List<EntityPMemberManager> GetManagers(int ProjectMemberId)
        {
            var data = DalPMemberManager.Load(ProjectMemberId);
            Mapper<EntityPMemberManager> mapper = new Mapper<EntityPMemberManager>();
            return mapper.MapList(data);
        }

        public static int Create(int projectManagerId, int projectMemberId)
        {
			return DalPMemberManager.Create(projectManagerId, projectMemberId);
        }

        /// <summary>
        /// Same as the two-argument Create, with a source value also passed to the DAL.
        /// </summary>
        public static int Create(int projectManagerId, int projectMemberId, string source)
        {
            return DalPMemberManager.Create(projectManagerId, projectMemberId, source);
        }

        /// <summary>
        /// Returns true once the DAL call finishes; the outcome of that call does not change the
        /// result.
        /// </summary>
        public static bool Delete(int projectManagerId, int projectMemberId)
        {
            DalPMemberManager.Delete(projectManagerId, projectMemberId);
            return true;
        }
        
        public static bool RemoveManagers(int managedId)
        {
            return DalPMemberManager.RemoveManagers(managedId);
        }

        public static List<EntityPMember> GetManages(int managerId)
        {
            var data = DalPMemberManager.GetManages(managerId);
            Mapper<EntityPMember> mapper = new Mapper<EntityPMember>();
            return ServicesPMember.MapDelegates(mapper.MapList(data));
        }

        /// <summary>
        /// pmemberId defaults to 0 and is passed through as is.
        /// </summary>
        public static bool IsPMemberManager(int managerId, int pmemberId = 0)
        {
            return DalPMemberManager.IsPMemberManager(managerId, pmemberId);
        }

    }
}
