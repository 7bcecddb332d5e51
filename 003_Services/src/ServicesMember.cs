/*
 * Service layer for member accounts. Reads go through DalMember, most of them cached by
 * CacheManager under keys built from the ids. MapDelegates wires delegate properties on the mapped
 * EntityMember objects so they can fetch their additional emails and avatar URL on demand. Writes
 * go straight to the DAL, and Update first drops the cached member so the next Get reloads it.
 * Additional emails are replaced as a whole: every stored address is removed, then the parsed new
 * ones are added.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Dal;
using Entities;
using galrovex;


namespace Services
{
    [Serializable]
    public static class ServicesMember
    {
        public static EntityMember Get(int memberId)
        {
            // The DataSet, not the entity, is cached under "CachedMember_{id}", so each call maps
            // a fresh entity from it.
            DataSet ds = CacheManager<DataSet>.Get(string.Format("CachedMember_{0}", memberId), () => DalMember.Load(memberId));
            var mapper = new Mapper<EntityMember>();
            return MapDelegates(mapper.MapRow(ds));
        }

        public static EntityMember Get(int memberId, bool cached)
        {
            DataSet ds;
            // Passing cached as false goes straight to the database and leaves the cache entry
            // unchanged.
            if (!cached)
            {
                ds = DalMember.Load(memberId);
            }
            else
            {
                ds = CacheManager<DataSet>.Get(string.Format("CachedMember_{0}", memberId), () => DalMember.Load(memberId));
            }
            
            var mapper = new Mapper<EntityMember>();
            return MapDelegates(mapper.MapRow(ds));
        }

        public static IEnumerable<EntityMember> GetByAdditionalEmail(string email)
        {
            DataSet ds = DalMember.GetByAdditionalEmail(email);
            var mapper = new Mapper<EntityMember>();
            return MapDelegates(mapper.MapList(ds));
        }

        public static int Update(EntityMember member)
        {
            // Removes the "CachedMember_{id}" key before the write goes to the database.
            CacheManager<string>.Remove(string.Format("CachedMember_{0}", member.MemberId));
            return DalMember.Update(member.Email, member.FirstName, member.LastName, member.Country, member.Culture,
                    member.Bio, member.Twitter, member.Website, member.EmailNotification, member.CustomAvatar, member.AvatarFileName,
                    member.MemberId);
        }

        public static int UpdateLastConnection(int memberId)
        {
            return DalMember.UpdateLastConnection(memberId);
        }

        public static int GetProjectMemberId(int projectId, int memberId, bool includeDisabled = false)
        {
            // The key includes includeDisabled, so the enabled-only id and the include-disabled id
            // are cached separately.
            return CacheManager<int>.Get($"CacheProjectMemberId_{projectId}_{memberId}_{includeDisabled}", () => DalMember.GetProjectMemberId(projectId, memberId, includeDisabled));
        }

        /// <summary>
        /// A call with just two arguments binds to this overload rather than to the one with the
        /// optional flag. It uses its own key prefix and passes includeDisabled as false.
        /// </summary>
        public static int GetProjectMemberId(int projectId, int memberId)
        {
            return CacheManager<int>.Get(string.Format("CachedProjectMember_{0}_{1}", projectId, memberId),
                () => DalMember.GetProjectMemberId(projectId, memberId, false), 60);
        }

        /// <summary>
        /// Resolves the project-member id through the cached lookup above, then loads that project
        /// member and wires its delegates.
        /// </summary>
        public static EntityPMember GetProjectMember(int pProjectId, int memberId)
        {return ServicesPMember.MapDelegate(ServicesPMember.Get(GetProjectMemberId(pProjectId, memberId)));
        }

        public static List<string> GetAdditionalEmails(int memberId)
        {
            var result = new List<string>();
            DataSet ds = DalMember.GetAdditionalEmails(memberId);
            if (Utils.IsDataSetValid(ds))
            {
                // Each row's email column is converted to a string and appended in row order.
                foreach (var row in ds.Tables[0].Rows)
                {
                    if(((DataRow)row)["email"] != null)
                        result.Add(((DataRow)row)["email"].ToString());
                }
            }
            return result;
        }

        public static void AddAdditionalEmail(string email, int memberId)
        {
            if (!string.IsNullOrEmpty(email))
            {
                DalMember.AddAdditionalEmail(email.Trim(), memberId);
            }
        }

        public static void RemoveAdditionalEmail(string email, int memberId)
        {
            if (!string.IsNullOrEmpty(email))
            {
                DalMember.RemoveAdditionalEmail(email.Trim(), memberId);
            }
        }

        public static void UpdateAdditionalEmail(int memberId, string emails)
        {
            // Every stored address is removed first, so a null or empty emails argument clears
            // them all.
            var existingEmails = GetAdditionalEmails(memberId);
            foreach (var email in existingEmails)
            {
                RemoveAdditionalEmail(email, memberId);
            }

            if (!string.IsNullOrEmpty(emails))
            {
                var rx = new Regex("[\\f\\n\\r,]");
                var newEmails = rx.Split(emails);
                foreach (var email in newEmails)
                {
                    AddAdditionalEmail(email, memberId);
                }
            }            
        }

        public static EntityMember GetByEmail(string email)
        {
            EntityMember member = null;
            int memberId = DalMember.GetMemberByEmail(email);
            // An id of 0 or less means no match and gives null; a match is loaded through the
            // cached Get.
            if (memberId > 0)
            {
                member = Get(memberId);
            }
            return member;
        }

        public static bool CheckAppConnection(string email,Guid uniqueIdentifier)
        {
            return DalMember.CheckAppConnection(email,uniqueIdentifier);
        }

        public static List<EntityMember> GetMembers(int projectId)
        {
            DataSet ds = Dal.Project.DalProject.GetMembers(0, projectId);
            var mapper = new Mapper<EntityMember>();
            return MapDelegates(mapper.MapList(ds));
        }

        public static EntityMemberBadge MemberBadgeGetInfoBy(int pBadgeId, int pProjectId, int memberId)
        {
            var mapper = new Mapper<EntityMemberBadge>();
            DataSet ds = DalMember.MemberBadgeGetInfoBy(pBadgeId, pProjectId, memberId);
            return mapper.MapRow(ds);
        }

        public static List<EntityMemberExperiencePoint> MemberGetExperienceInfoBy(int memberId, int projectId, int consumerId)
        {
            var mapper = new Mapper<EntityMemberExperiencePoint>();
            DataSet ds = DalMember.MemberGetExperienceInfoBy(memberId,projectId,consumerId);
            return mapper.MapList(ds);
        }

        public static DataSet MemberBadgeScaleByValue(int pBadgeId, int NewValue)
        {
            return DalMember.MemberBadgeScaleByValue(pBadgeId, NewValue);
        }

        #region Member managment
        public static EntityMember GetMember(int memberId, string Password)
        {
            var mapper = new Mapper<EntityMember>();
            // Unlike the other getters, this result is not passed through MapDelegates, so its
            // delegate properties stay unset.
            return mapper.MapRow(DalMember.GetMember(memberId, Password));
        }
        public static void UpdatePasswordAndEmail(string hashedPwd, string newMail, int memberId)
        {
            DalMember.UpdatePasswordAndEmail(hashedPwd, newMail, memberId);
        }

        public static void ErasePassword(string newMail, int memberId)
        {
            DalMember.ErasePassword(newMail, memberId);
        }

        public static void UpdatePassword(string hashedPwd, int memberId)
        {
            DalMember.UpdatePassword(hashedPwd, memberId);
        }

        public static void UpdatePassword(string hashedPwd, string email)
        {
            DalMember.UpdatePassword(hashedPwd, email);
        }
        #endregion

        /// <summary>
        /// Wires each entity in place and returns the same list.
        /// </summary>
        private static List<EntityMember> MapDelegates(List<EntityMember> members)
        {
            foreach (var m in members)
            {
                MapDelegates(m);
            }
            return members;
        }

        private static EntityMember MapDelegates(EntityMember member)
        {
            // A null member is returned as is, so callers can pass MapRow's null straight through.
            if (member != null)
            {
                // Method groups are stored as delegates, so the entity calls back into this class
                // and into ServicesGravatar when the values are requested.
                member.GetAdditionalEmails = GetAdditionalEmails;
                member.GetAvatarUrl = ServicesGravatar.GetAvatarUrl;
            }
            return member;
        }
    }

}
