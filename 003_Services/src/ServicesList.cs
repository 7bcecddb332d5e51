/*
 * Service layer for member lists. It forwards list creation, updates, deletion and membership
 * changes to DalList, and maps loaded rows to EntityList or EntityPMember through Mapper. Set
 * operations over lists come back as sequences of project-member ids read from the pm_id column.
 * Both lookup by external id and creation end by reloading the list through Get, so callers
 * receive a fully mapped entity.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using Dal.List;
using Entities;
using galrovex;

namespace Services
{
    public static class ServicesList
    {
        public static EntityList Get(int listId)
        {
            var mapper = new Mapper<EntityList>();
            DataSet ds = DalList.Load(listId);
            return mapper.MapRow(ds);
        }

        public static EntityList GetByExtId(int projectId, string extId)
        {
            // extId is trimmed before the lookup; a null extId stays null.
            DataSet ds = DalList.LoadByExtId(projectId, extId?.Trim());
            EntityList list = null;
            if (Utils.IsDataSetValid(ds))
            {
                // Only list_id is read from the "Result" table. Get then loads the full list in a
                // second query.
                list = Get(int.Parse(ds.Tables["Result"].Rows[0]["list_id"].ToString()));
            }
            return list;
        }

        public static EntityList Create(int pProjectId, int pAuthorId, string pTitle, string pDescr, bool pIsSystem = false, string extId = null, bool isDynamic = false)
        {
            EntityList list = null;
            int listId = DalList.Create(pProjectId, pAuthorId, pTitle, pDescr, pIsSystem, extId, isDynamic);
            // A non-positive id from the DAL is taken to mean that no list was created, and null
            // is returned.
            if (listId > 0)
            {
                list = Get(listId);
            }
            return list;
        }

        public static int Save(EntityList list)
        {
            // Only these fields are written; the project and author set at creation are not
            // passed.
            return DalList.Update(list.Title, list.Description, list.ExtId, list.IsSystem, list.ListId, list.IsDynamic, list.SqlRequest);
        }

        public static bool Delete(int listId)
        {
            return DalList.Delete(listId);
        }

        public static IEnumerable<EntityPMember> GetMembers(int listId, string input = null)
        {
            using (var ds = DalList.GetMembers(listId, input))
            {
                var mapper = new Mapper<EntityPMember>();
                // ServicesPMember.MapDelegates attaches callbacks to each mapped member before the
                // members are returned.
                return ServicesPMember.MapDelegates(mapper.MapList(ds));
            }
        }

        public static int AddPMember(int pMemberId, int listId)
        {
            return DalList.AddPMember(pMemberId, listId);
        }

        public static int RemovePMember(int pMemberId, int listId)
        {
            return DalList.RemovePMember(pMemberId, listId);
        }

        public static string GetMemberEmailList(string pSeparator, int listId)
        {
            string res = "";
            foreach (EntityPMember member in GetMembers(listId))
            {
                // Only members whose EmailNotification equals true are included. The separator
                // goes only between entries, so addresses a@x and b@y with ";" give "a@x;b@y".
                // When no member qualifies, the result is an empty string.
                if (member.EmailNotification == true)
                    res += ((string.IsNullOrEmpty(res)) ? "" : pSeparator) + member.Email;
            }
            return res;
        }

        public static bool Clear(int groupId)
        {
            // The id is passed on unchanged as the list to clear.
            return DalList.Clear(groupId);
        }

        public static int GetMemberCount(int listId)
        {
            return DalList.GetMemberCount(listId);
        }

        public static void BulkListForProjectMember(int projectId, int projectMemberId)
        {
            DalList.BulkListForProjectMember(projectId, projectMemberId);
        }

        public static IEnumerable<int> Union(IEnumerable<int> list)
        {
            var ds = DalList.Union(list.ToList());
            // If DalList returns null, the result is null rather than empty. Otherwise each row's
            // pm_id is yielded lazily from the first table.
            return ds?.Tables[0].AsEnumerable().Select(row => row.Field<int>("pm_id"));
        }

        public static IEnumerable<int> Intersection(IEnumerable<int> list)
        {
            var ds = DalList.Intersection(list.ToList());
            return ds?.Tables[0].AsEnumerable().Select(row => row.Field<int>("pm_id"));
        }

        public static IEnumerable<int> IntersectionAndUnion(IEnumerable<int> intersection, List<int> union)
        {
            var ds = DalList.IntersectionAndUnion(intersection.ToList(), union);
            return ds?.Tables[0].AsEnumerable().Select(row => row.Field<int>("pm_id"));
        }

        public static DateTime? GetDynamicalListLastUpdateDate(int projectId,int listId)
        {
            var ds = DalList.GetDynamicalListLastUpdateDate(projectId, listId);
            // When the DataSet exists but has no rows, FirstOrDefault returns default(DateTime),
            // which is DateTime.MinValue, not null. Null comes back only when ds itself is null.
            return ds?.Tables[0].AsEnumerable().Select(row => row.Field<DateTime>("cdate")).FirstOrDefault();
        }

    }
}
