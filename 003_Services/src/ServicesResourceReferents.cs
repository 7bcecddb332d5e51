/*
 * Keeps the list of project members named as referents of a resource. SaveList replaces the whole
 * set: it first deletes each referent found by GetAllByResourceId, then creates one row per id
 * string. Rows from GetAllByResourceId get a GetProjectMember delegate bound to
 * ServicesPMember.Get, so a referent can load its member on demand.
 */
using System.Collections.Generic;
using Dal;
using Entities;

namespace Services
{
    public class ServicesResourceReferents
    {

        public static List<EntityResourceReferents> GetAllByResourceId(int resourceId)
        {
            var data = DalResourceReferents.GetAllByResourceId(resourceId);

            var mapper = new Mapper<EntityResourceReferents>();

            return MapDelegates(mapper.MapList(data));
        }

        /// <summary>
        /// Sets the delegate on each element in place and returns the same list.
        /// </summary>
        public static List<EntityResourceReferents> MapDelegates(List<EntityResourceReferents> referents)
        {
            foreach (EntityResourceReferents referent in referents)
            {
                MapDelegates(referent);
            }
            return referents;
        }

        public static EntityResourceReferents MapDelegates(EntityResourceReferents referent)
        {
            if (referent != null)
            {
                referent.GetProjectMember = ServicesPMember.Get;
            }

            return referent;
        }
        
        /// <summary>
        /// Rows from GetAll and GetAllResourcesByReferentId come back without the GetProjectMember
        /// delegate.
        /// </summary>
        public static List<EntityResourceReferents> GetAll()
        {
            var data = DalResourceReferents.GetAll();

            var mapper = new Mapper<EntityResourceReferents>();

            return mapper.MapList(data);
        }

        private static int Create(int resourceId, int projectMemberId)
        {
            int result = DalResourceReferents.Create(resourceId, projectMemberId);

            return result;
        }

        private static int Delete(int thematicReferentsId)
        {
            int result = DalResourceReferents.Delete(thematicReferentsId);

            return result;
        }

        public static void SaveList(List<string> referents, int resourceId)
        {
            // Deletion runs before the null check, so a null or empty list leaves the resource
            // with no referents.
            DeleteExistReferents(resourceId);

            if(referents == null)
            {
                return;
            }

            foreach(string referent in referents)
            {
                int intReferent;
                int.TryParse(referent, out intReferent);

                Create(resourceId, intReferent);
            }
        }

        /// <summary>
        /// Deletes row by row using each referent's Id.
        /// </summary>
        private static void DeleteExistReferents(int resourceId)
        {
            List<EntityResourceReferents> referentList = GetAllByResourceId(resourceId);

            foreach(EntityResourceReferents eLReferents in referentList)
            {
                Delete(eLReferents.Id);
            }
        }

        /// <summary>
        /// excludeTrash, key and value are passed to the DAL unchanged.
        /// </summary>
        public static List<EntityResourceReferents> GetAllResourcesByReferentId(int projectMemberId , bool excludeTrash, string key, string value)
        {
            var data = DalResourceReferents.GetAllResourcesByReferentId(projectMemberId, excludeTrash, key, value);

            var mapper = new Mapper<EntityResourceReferents>();

            return mapper.MapList(data);
        }
    }
}
