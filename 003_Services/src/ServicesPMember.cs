/*
 * Service layer for a project member (the pm id used throughout): each method loads rows through
 * the Dal classes, turns them into entities with Mapper.MapList or Mapper.MapRow, and returns them
 * or a scalar. Member entities pass through MapDelegate, which attaches lambdas so that member,
 * avatar, organisations, lists, ext props and competencies are fetched through these services when
 * asked for. Several reads go through CacheManager under string keys built from their arguments,
 * and Revoke and UnRevoke drop the "CachedPMember_{id}" entry before changing the member so that
 * Get and GetSimple reload it. Idea lists either attach delegates with ServicesIdea.MapDelegates
 * or reload each idea with ServicesIdea.Get.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using galrovex;
using kernel;
using kernel.Enums;
using Entities;
using Dal;
using Dal.Competencies;
using Dal.Member;
using Dal.Message;
using Dal.Project;

namespace Services
{
    /// <summary>
    /// Stateless static facade; the only static field is the logger, and all other state lives in
    /// the database and in CacheManager entries keyed by the strings built below.
    /// </summary>
    public static class ServicesPMember
    {
        /// <summary>
        /// Logger written to only by CancelEventRegistration, which logs the exception before
        /// returning false.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(ServicesPMember));

        /// <summary>
        /// Competency rows for a project member in a language; MapDelegate wires this method into
        /// the entity's GetCompetencies, passing the culture as lng.
        /// </summary>
        public static List<EntityCompetency> GetCompetencies(int pmId, string lng = "")
        {
            DataSet ds = DalCompetencies.GetCompetenciesByPMember(pmId, lng);
            Mapper<EntityCompetency> mapper = new Mapper<EntityCompetency>();
            return mapper.MapList(ds);
        }

        #region event registration

        /// <summary>
        /// Maps the registration rows for a member and an idea into message entities, with no
        /// delegates attached.
        /// </summary>
        public static List<EntityMessage> GetEventRegistration(int projectMemberId, int ideaId)
        {
            DataSet ds = DalPMember.GetEventRegistration(projectMemberId, ideaId);
            Mapper<EntityMessage> mapper = new Mapper<EntityMessage>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// The DAL method takes the event id first and the member id second, the reverse of this
        /// method's parameters, so the arguments are swapped on purpose.
        /// </summary>
        public static EntityMessage GetEventReg(int pMemberId, int eventId)
        {
            DataSet ds = DalPMember.GetEventReg(eventId, pMemberId);
            Mapper<EntityMessage> mapper = new Mapper<EntityMessage>();
            return mapper.MapRow(ds);
        }

        public static List<EntityMessage> GetEventRegs(int pMemberId)
        {
            // An event id of -1 is passed in place of a single event, and the rows are mapped as a
            // list, unlike GetEventReg which maps one row.
            DataSet ds = DalPMember.GetEventReg(-1, pMemberId);
            Mapper<EntityMessage> mapper = new Mapper<EntityMessage>();
            return mapper.MapList(ds);
        }

        #endregion

        #region member

        /// <summary>
        /// Searches members with DalProject.GetMembersSimple and attaches delegates to every result
        /// through MapDelegates.
        /// </summary>
        public static IEnumerable<EntityPMember> Filter(EntitySearchMember entitySearchMember)
        {
            DataSet dataSet = DalProject.GetMembersSimple(entitySearchMember);
            var mapper = new Mapper<EntityPMember>();
            return MapDelegates(mapper.MapList(dataSet));
        }

        public static EntityPMember Get(int pMemberId)
        {
            // Cached under "CachedPMember_{id}" with lifetime argument 60; GetSimple reads the
            // same key, so whichever runs first fills the entry both use, and Revoke and UnRevoke
            // remove it.
            using (DataSet ds = CacheManager<DataSet>.Get(String.Format("CachedPMember_{0}", pMemberId), () => DalPMember.Load(pMemberId),
                    60, false))
            {
                Mapper<EntityPMember> mapper = new Mapper<EntityPMember>();
                // MapDelegate returns null unchanged, so a member with no row comes back as null
                // only if MapRow gives null.
                return MapDelegate(mapper.MapRow(ds));
            }
        }

        /// <summary>
        /// Reads straight from DalPMember.Load with no cache, which GetWithDisabled relies on to
        /// see a state change made just before.
        /// </summary>
        public static EntityPMember GetWithoutCache(int pMemberId)
        {
            using (DataSet ds = DalPMember.Load(pMemberId))
            {
                Mapper<EntityPMember> mapper = new Mapper<EntityPMember>();
                return MapDelegate(mapper.MapRow(ds));
            }
        }

        public static EntityPMember GetSimple(int pMemberId)
        {
            // Shares the "CachedPMember_{id}" key with Get but passes a lifetime of 5, and returns
            // the entity without delegates, so its lazy accessors are not set.
            DataSet ds = CacheManager<DataSet>.Get(String.Format("CachedPMember_{0}", pMemberId), () => DalPMember.Load(pMemberId), 5, false);
            Mapper<EntityPMember> mapper = new Mapper<EntityPMember>();
            return mapper.MapRow(ds);
        }

        public static EntityPMember GetLongCached(int projectMemberId)
        {
            // Kept under its own "CachedPMember_Long_{id}" key with lifetime argument 600, apart
            // from the entry Get and GetSimple share.
            DataSet ds = CacheManager<DataSet>.Get(String.Format("CachedPMember_Long_{0}", projectMemberId), () => DalPMember.Load(projectMemberId),
                600, false);
            var mapper = new Mapper<EntityPMember>();
            return MapDelegate(mapper.MapRow(ds));
        }

        /// <summary>
        /// Finds the ids of members in a project whose ext prop key holds a value; an invalid or
        /// empty data set yields an empty list rather than null.
        /// </summary>
        public static List<int> GetProjectMemberIdByExtProp(int projectId, string key, string value)
        {
            var projectMemberIds = new List<int>();
            using (var ds = DalPMember.GetProjectMemberIdByExtProp(projectId, key, value))
            {
                // Only when IsDataSetValid passes is the first table read, taking each row's
                // "pm_id" column as an int.
                if (ds.IsDataSetValid())
                    projectMemberIds = ds.Tables[0].AsEnumerable().Select(row => row.Field<int>("pm_id")).ToList();
            }
            return projectMemberIds;
        }

        /// <summary>
        /// Returns whatever count the DAL delete reports.
        /// </summary>
        public static int DeleteEventRegistration(int messageId, int projectMemberId)
        {
            return DalPMember.DeleteEventRegistration(messageId, projectMemberId);
        }

        /// <summary>
        /// Loads a member by auth key with no cache, since the cache keys here are built from
        /// numeric ids only.
        /// </summary>
        public static EntityPMember Get(string authKey)
        {
            DataSet ds = DalPMember.Load(authKey);
            Mapper<EntityPMember> mapper = new Mapper<EntityPMember>();
            return MapDelegate(mapper.MapRow(ds));
        }

        #endregion

        #region idea portfolio

        /// <summary>
        /// Maps the portfolio rows only to read their IdeaId, then reloads each idea in full with
        /// ServicesIdea.Get, one extra call per row, keeping the DAL's order.
        /// </summary>
        public static List<EntityIdea> GetPortfolio(string pFilter = "all", int pMemberId = 0)
        {
            DataSet ds = DalPMember.GetPortfolio(pFilter, pMemberId);
            var mapper = new Mapper<EntityIdea>();
            var ideas = mapper.MapList(ds);
            var pPortfolio = new List<EntityIdea>();
            foreach (EntityIdea entIdea in ideas)
            {
                pPortfolio.Add(ServicesIdea.Get(entIdea.IdeaId));
            }
            return pPortfolio;
        }
        /// <summary>
        /// Same query as GetPortfolio, but the mapped rows are kept and only given delegates, with
        /// no reload per idea.
        /// </summary>
        public static List<EntityIdea> GetPortfolioForWS(string pFilter = "all", int pMemberId = 0)
        {
            DataSet ds = DalPMember.GetPortfolio(pFilter, pMemberId);
            var mapper = new Mapper<EntityIdea>();
            return ServicesIdea.MapDelegates(mapper.MapList(ds));
        }

        #endregion

        /// <summary>
        /// Null comes back as given by the DAL; this layer adds no default for a member who has not
        /// voted.
        /// </summary>
        public static short? GetVote(int pmemberId, int ideaId)
        {
            return DalPMember.GetVote(pmemberId, ideaId);
        }

        /// <summary>
        /// Returns 1 for an owner without touching the database; anyone else gets the value stored
        /// for the object, action, member and project.
        /// </summary>
        public static int GetPermission(string pObject, string pAction, int pMemberId, bool isOwner, int projectId)
        {
            //Owner has every permission
            if (isOwner)
            {
                return 1;
            }
            return DalPMember.GetPermission(pObject, pAction, pMemberId, projectId);
        }

        public static IEnumerable<EntityPMember> GetProjectMembersByOrganizationId(int projectId, int organizationId)
        {
            DataSet ds = DalPMember.GetProjectMembersByOrganizationId(projectId, organizationId);
            var mapper = new Mapper<EntityPMember>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// For an owner nothing is written, matching GetPermission, which never reads stored
        /// permissions for owners.
        /// </summary>
        public static void SetPermission(string pObject, string pAction, bool pPermission, int pMemberId, bool isOwner, int projectId)
        {
            if (!isOwner)
            {
                DalPMember.SetPermission(pObject, pAction, pPermission, pMemberId, projectId);
            }
        }

        /// <summary>
        /// Skipped for owners for the same reason as SetPermission.
        /// </summary>
        public static void DeletePermission(string pObject, string pAction, int pMemberId, bool isOwner, int projectId)
        {
            if (!isOwner)
            {
                DalPMember.DeletePermission(pObject, pAction, pMemberId, projectId);
            }
        }

        /// <summary>
        /// The cached row is removed first so that the next Get or GetSimple reloads the member
        /// instead of returning the pre-revoke data.
        /// </summary>
        public static void Revoke(int pMemberId)
        {
            CacheManager<DataSet>.Remove(String.Format("CachedPMember_{0}", pMemberId));
            DalPMember.Revoke(pMemberId);
        }

        /// <summary>
        /// Clears the same cache key as Revoke before re-enabling, so the next Get reflects the
        /// change.
        /// </summary>
        public static void UnRevoke(int pMemberId)
        {
            CacheManager<DataSet>.Remove(String.Format("CachedPMember_{0}", pMemberId));
            DalPMember.UnRevoke(pMemberId);
        }

        /// <summary>
        /// Disables the membership (Revoke) or enables it again (UnRevoke). Both go the same way
        /// whatever the kind of its project, which callers may name.
        /// </summary>
        public static void DisableOrEnable(bool disable, int pMemberId, ProjectKind? kind = null)
        {
            // The kind argument is not read; only disable chooses between Revoke and UnRevoke.
            if (disable)
                Revoke(pMemberId);
            else
                UnRevoke(pMemberId);
        }

        /// <summary>
        /// Disables the membership on behalf of another system and records it as the ext prop the
        /// marker names (for example "SYS_DisabledByEfficy" set to "true").
        /// </summary>
        public static void DisableByOther(int pMemberId, string marker)
        {
            // Revoke runs first, then the marker ext prop is written with value "true"; SetExtProp
            // returns without writing when pMemberId is 0.
            DisableOrEnable(true, pMemberId);
            SetExtProp(marker, "true", pMemberId);
        }

        /// <summary>
        /// The member's membership in the project even when it is disabled, read past the cache so
        /// IsDisabled is current.
        /// </summary>
        public static EntityPMember GetWithDisabled(int projectId, int memberId)
        {
            // The id found for the project and member is loaded through GetWithoutCache, which
            // also attaches delegates through MapDelegate.
            return GetWithoutCache(ServicesMember.GetProjectMemberId(projectId, memberId, true));
        }
        #region message

        /// <summary>
        /// Central message query that the article overloads funnel into; the rows are mapped and
        /// given delegates by ServicesMessage.MapDelegates.
        /// </summary>
        public static IEnumerable<EntityMessage> GetAllMessages(int pRowCount, string pObjectType, string pYyyyMM, string pLng, bool pAllowNullLng, bool pHighlighted, int pMemberId)
        {
            using (DataSet ds = DalPMember.GetAllMessages(pRowCount, pObjectType, pYyyyMM, pLng, pAllowNullLng, pHighlighted, pMemberId))
            {
                var mapper = new Mapper<EntityMessage>();
                return ServicesMessage.MapDelegates(mapper.MapList(ds));
            }
        }

        static IEnumerable<EntityMessage> GetAllMessages(int pRowCount, string pObjectType, int pMemberId)
        {
            // Defaults for the short form: no month filter and no language (both empty strings),
            // rows with no language allowed, and no highlight filter.
            return GetAllMessages(pRowCount, pObjectType, string.Empty, string.Empty, true, false, pMemberId);
        }

        #endregion

        #region article & event

        public static IEnumerable<EntityMessage> GetAllArticles(string pLng, bool pAllowNullLng, bool pHighlighted, int pRowCount, int pMemberId = 0)
        {
            // Object type "A" is the code every article method here passes; the month filter is
            // left empty.
            return GetAllMessages(pRowCount, "A", string.Empty, pLng, pAllowNullLng, pHighlighted, pMemberId);
        }

        public static IEnumerable<EntityMessage> GetAllArticles(int pRowCount = 0, int pMemberId = 0)
        {
            // Goes through the private three-argument GetAllMessages, so language filtering is off
            // and a pRowCount of 0 is passed straight on.
            return GetAllMessages(pRowCount, "A", pMemberId);
        }

        /// <summary>
        /// Period defaults to "n/a" and rowCount to 0; both are passed to the DAL unchanged and the
        /// result gets no delegates.
        /// </summary>
        public static List<EntityMessage> GetAllEventsForWS(int PMemberId, string period = "n/a", int rowCount = 0)
        {
            DataSet ds = DalPMember.GetAllEventsForWS(PMemberId, period, rowCount);
            var mapper = new Mapper<EntityMessage>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Events carrying a system tag for the member, mapped without delegates.
        /// </summary>
        public static List<EntityMessage> GetEventsFromTag(int PMemberId, int sysTagId)
        {
            DataSet ds = DalPMember.GetEventsFromTag(PMemberId, sysTagId);
            var mapper = new Mapper<EntityMessage>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// ascOrder defaults to false and is the only sort control here; rows are mapped without
        /// message delegates, unlike GetMessagesFromCat.
        /// </summary>
        public static List<EntityMessage> GetAllMessagesFromTag(int pTagId, int pRowCount, string pObjectType, string pYyyyMM, string pLng, bool pAllowNullLng, bool pHighlighted, int pMemberId, bool ascOrder = false)
        {
            DataSet ds = DalPMember.GetAllMessagesFromTag(pTagId, pRowCount, pObjectType, pYyyyMM, pLng, pAllowNullLng, pHighlighted, pMemberId, ascOrder);
            var mapper = new Mapper<EntityMessage>();
            return mapper.MapList(ds);
        }

        public static List<EntityMessage> GetAllArticlesFromTag(int pTagId, string pLng, bool pAllowNullLng, bool pHighlighted, int pRowCount, int pMemberId)
        {
            // Fixes the object type to "A" and the month filter to empty, passing ascOrder's
            // default of false.
            return GetAllMessagesFromTag(pTagId, pRowCount, "A", string.Empty, pLng, pAllowNullLng, pHighlighted, pMemberId);
        }

        /// <summary>
        /// Private raw query returning the DataSet, used by GetAllArticlesFromCat;
        /// GetMessagesFromCat calls the DAL directly instead.
        /// </summary>
        static DataSet GetAllMessagesFromCat(int pCategoryId, int pRowCount, string pObjectType, string pYyyyMM, string pLng, bool pAllowNullLng, bool pHighlighted, int pMemberId)
        {
            return DalPMember.GetAllMessagesFromCat(pCategoryId, pRowCount, pObjectType, pYyyyMM, pLng, pAllowNullLng, pHighlighted, pMemberId);
        }

        public static List<EntityMessage> GetMessagesFromCat(int pCategoryId, int pRowCount, string pObjectType, string pYyyyMM, string pLng, bool pAllowNullLng, bool pHighlighted, int pMemberId)
        {
            // Unlike GetAllArticlesFromCat, this variant attaches message delegates to the mapped
            // rows.
            DataSet ds = DalPMember.GetAllMessagesFromCat(pCategoryId, pRowCount, pObjectType, pYyyyMM, pLng, pAllowNullLng, pHighlighted, pMemberId);
            var mapper = new Mapper<EntityMessage>();
            return ServicesMessage.MapDelegates(mapper.MapList(ds));
        }

        /// <summary>
        /// A projectId of 0 means the current project: for example GetMemberIdByExtProp("k", "v",
        /// 0) queries with Common.CurrentProjectId.
        /// </summary>
        public static int GetMemberIdByExtProp(string extPropKey, string extPropValue, int projectId)
        {
            if (projectId == 0)
                projectId = Common.CurrentProjectId;
            return DalPMember.GetMemberIdByExtProp(extPropKey, extPropValue, projectId);
        }

        public static List<EntityMessage> GetAllArticlesFromCat(int pCategoryId, int pRowCount = 0, int pMemberId = 0)
        {
            // Article defaults: object type "A", no month or language filter, null language
            // allowed and no highlight filter.
            DataSet ds = GetAllMessagesFromCat(pCategoryId, pRowCount, "A", string.Empty, string.Empty, true, false, pMemberId);
            var mapper = new Mapper<EntityMessage>();
            return mapper.MapList(ds);
        }
        #endregion

        /// <summary>
        /// Lists the member belongs to; MapDelegate wires this in as GetDestinations, passing
        /// isSystem through.
        /// </summary>
        public static List<EntityList> GetLists(int pMemberId, bool isSystem = false)
        {
            Mapper<EntityList> mapper = new Mapper<EntityList>();
            DataSet ds = DalPMember.GetLists(pMemberId, isSystem);
            return mapper.MapList(ds);
        }

        public static bool IsMemberOfTheList(int? pListId, int pMemberId)
        {
            // A null list id gives false without a database call; otherwise the DAL decides.
            return pListId.HasValue && DalPMember.IsMemberOfTheList(pListId.Value, pMemberId);
        }

        /// <summary>
        /// Returns the DAL's string for the key as is, with no conversion or default.
        /// </summary>
        public static string GetExtProp(string pKey, int pMemberId)
        {
            return DalPMember.GetExtProp(pKey, pMemberId);
        }

        /// <summary>
        /// When pMemberId is null it is passed on as null and the DAL decides how the check is
        /// scoped.
        /// </summary>
        public static bool CheckExistExtProp(string pKey, string epValue, int? pMemberId = null)
        {
            return DalPMember.CheckExistExtProp(pKey, epValue, pMemberId);
        }

        public static void SetExtProp(string pKey, string pValue, int pMemberId)
        {
            // A member id of 0 is treated as no member and nothing is written, so callers holding
            // an unset id do not create a row.
            if (pMemberId == 0)
                return;
            DalPMember.SetExtProp(pKey, pValue, pMemberId);
        }

        public static void DropExtProp(string pKey, int pMemberId)
        {
            DalPMember.DropExtProp(pKey, pMemberId);
        }

        #region idea

        /// <summary>
        /// Passes the role, member and project straight to the DAL.
        /// </summary>
        public static void ApplyRole(string pRole, int pMemberId, int projectId)
        {
            DalPMember.ApplyRole(pRole, pMemberId, projectId);
        }

        /// <summary>
        /// Core highlighted-ideas query that all the shorter overloads below reach; rows get idea
        /// delegates.
        /// </summary>
        public static IEnumerable<EntityIdea> GetHighlighedIdeas(int pCategoryId, string pLng, bool pAllowNullLng, int pRowCount, int pMemberId)
        {
            using (DataSet ds = DalPMember.GetHighlighedIdeas(pCategoryId, pLng, pAllowNullLng, pRowCount, pMemberId))
            {
                var mapper = new Mapper<EntityIdea>();
                return ServicesIdea.MapDelegates(mapper.MapList(ds));
            }
        }

        /// <summary>
        /// Row count 0 is passed for the limit.
        /// </summary>
        public static IEnumerable<EntityIdea> GetHighlighedIdeas(int pCategoryId, string pLng, bool pAllowNullLng, int pMemberId)
        {
            return GetHighlighedIdeas(pCategoryId, pLng, pAllowNullLng, 0, pMemberId);
        }

        public static IEnumerable<EntityIdea> GetHighlighedIdeas(int pCategoryId, int pRowCount, int pMemberId)
        {
            // A null language with null allowed turns language filtering off for this overload.
            return GetHighlighedIdeas(pCategoryId, null, true, pRowCount, pMemberId);
        }

        public static IEnumerable<EntityIdea> GetHighlighedIdeas(int pRowCount, int pMemberId)
        {
            // Category 0 is passed as the category id. Trace: GetHighlighedIdeas(7) calls (0, 7),
            // then (0, 0, 7), then (0, null, true, 0, 7).
            return GetHighlighedIdeas(0, pRowCount, pMemberId);
        }

        public static IEnumerable<EntityIdea> GetHighlighedIdeas(int pMemberId)
        {
            return GetHighlighedIdeas(0, pMemberId);
        }

        /// <summary>
        /// Same query and mapping as the five-argument overload, but rowCount comes last in the
        /// parameter list.
        /// </summary>
        public static IEnumerable<EntityIdea> GetHighlighedIdeasForWS(int pCategoryId, string pLng, bool pAllowNullLng, int pMemberId, int rowCount)
        {
            DataSet ds = DalPMember.GetHighlighedIdeas(pCategoryId, pLng, pAllowNullLng, rowCount, pMemberId);
            var mapper = new Mapper<EntityIdea>();
            return ServicesIdea.MapDelegates(mapper.MapList(ds));
        }

        /// <summary>
        /// The DAL receives a trailing false in every call made from this file.
        /// </summary>
        static IEnumerable<EntityIdea> GetAllIdeas(string pLng, bool pAllowNullLng, string pSortKind, int pRowCount, int pMemberId)
        {
            DataSet ds = DalPMember.GetAllIdeas(pLng, pAllowNullLng, pSortKind, pRowCount, pMemberId, false);
            var mapper = new Mapper<EntityIdea>();
            return ServicesIdea.MapDelegates(mapper.MapList(ds));
        }

        static IEnumerable<EntityIdea> GetAllIdeas(string pSortKind, int pRowCount, int pMemberId)
        {
            return GetAllIdeas(null, true, pSortKind, pRowCount, pMemberId);
        }

        public static IEnumerable<EntityIdea> GetAllIdeas(int pMemberId)
        {
            // Trace: GetAllIdeas(7) calls ("default", 0, 7), then (null, true, "default", 0, 7),
            // reaching the DAL with no language filter and row count 0.
            return GetAllIdeas("default", 0, pMemberId);
        }

        /// <summary>
        /// Language defaults to null with null allowed, so by default ideas of any language are
        /// returned with delegates attached.
        /// </summary>
        public static IEnumerable<EntityIdea> GetAllIdeasForWS(int PMemberID, string Lng = null, bool AllowNullLng = true)
        {
            DataSet ds = DalPMember.GetAllIdeasForWS(Lng, AllowNullLng, PMemberID);
            var mapper = new Mapper<EntityIdea>();
            return ServicesIdea.MapDelegates(mapper.MapList(ds));
        }

        /// <summary>
        /// The language is fixed to null with null allowed; each mapped row is reloaded in full
        /// through ServicesIdea.Get, keeping row order.
        /// </summary>
        public static List<EntityIdea> GetIdeasFromModality(int modalityType, string pSortKind, int pRowCount, int pMemberId)
        {
            List<EntityIdea> results = new List<EntityIdea>();
            DataSet ds = DalPMember.GetIdeasFromModality(modalityType, null, true, pSortKind, pRowCount, pMemberId);
            Mapper<EntityIdea> mapper = new Mapper<EntityIdea>();
            mapper.MapList(ds).ForEach(x => results.Add(ServicesIdea.Get(x.IdeaId)));
            return results;
        }

        /// <summary>
        /// Returns only the "idea_id" column of the first table; the Select is deferred, so rows
        /// are read when the caller enumerates the result.
        /// </summary>
        public static IEnumerable<int> GetIdeasIdFromModality(int modalityType, string pSortKind, int pRowCount, int pMemberId)
        {
            DataSet ds = DalPMember.GetIdeasFromModality(modalityType, null, true, pSortKind, pRowCount, pMemberId);
            return ds.Tables[0].AsEnumerable().Select(x => x.Field<int>("idea_id"));
        }

        /// <summary>
        /// Each mapped idea is replaced by a full ServicesIdea.Get load; the list is built inside
        /// the using block before the data set is disposed.
        /// </summary>
        public static List<EntityIdea> GetIdeasFromCat(int pCategoryId, string pLng, bool pAllowNullLng, string pSortKind, int pRowCount, int pMemberId)
        {
            using (DataSet ds = DalPMember.GetIdeasFromCat(pCategoryId, pLng, pAllowNullLng, pSortKind, pRowCount, pMemberId))
            {
                var results = new List<EntityIdea>();
                var mapper = new Mapper<EntityIdea>();
                mapper.MapList(ds).ForEach(x => results.Add(ServicesIdea.Get(x.IdeaId)));
                return results;
            }
        }

        /// <summary>
        /// Passes a null language with null allowed, so no language filter applies.
        /// </summary>
        public static List<EntityIdea> GetIdeasFromCat(int pCategoryId, string pSortKind, int pRowCount, int pMemberId)
        {
            return GetIdeasFromCat(pCategoryId, null, true, pSortKind, pRowCount, pMemberId);
        }

        /// <summary>
        /// Language filtering comes from CfgVar.USE_LNG_FILTERING and
        /// USE_LNG_FILTERING_NULL_ALLOWED, not from the caller; the result is a deferred projection
        /// of "idea_id" from the first table.
        /// </summary>
        public static IEnumerable<int> GetFilteredIdeas(string pTagList, string pCategory, int pAuthorId, string pStatus, bool pFav, int pPmId, int pRowCount, bool pHighlighted,
                                                        string pExtProp, string pExtPropValue, string pLng, int projectId, int pMemberId, bool removeUnpublished = false, bool extPropOR = false, string extPropPublish = null)
        {
            {
                return
                    DalPMember.GetFilteredIdeas(pTagList, pCategory, pAuthorId, pStatus, pFav, pPmId, pRowCount,
                                                pHighlighted, pExtProp, pExtPropValue, pLng,
                                                CfgVar.USE_LNG_FILTERING, CfgVar.USE_LNG_FILTERING_NULL_ALLOWED, projectId, pMemberId, removeUnpublished, extPropOR, extPropPublish)
                              .Tables[0].AsEnumerable().Select(row => row.Field<int>("idea_id"));
            }
        }

        public static IEnumerable<int> GetFilteredIdeas(string pTagList, int projectId, int pMemberId)
        {
            // Filters by tag list alone: empty strings and zeros for the other filters, no
            // favourites, no highlight, published and unpublished kept, ext props matched with AND
            // and no publish ext prop.
            return GetFilteredIdeas(pTagList, "", 0, "", false, 0, 0,
                                    false, string.Empty, string.Empty, string.Empty,
                                    projectId, pMemberId, false, false, null);
        }

        /// <summary>
        /// Same filters as GetFilteredIdeas without the last three options, returning mapped ideas
        /// with delegates instead of ids.
        /// </summary>
        public static List<EntityIdea> GetFilteredIdeasForWS(string pTagList, string pCategory, int pAuthorId, string pStatus, bool pFav, int pPmId, int pRowCount, bool pHighlighted,
                                                        string pExtProp, string pExtPropValue, string pLng, int projectId, int pMemberId)
        {
            DataSet ds = DalPMember.GetFilteredIdeasForWS(pTagList, pCategory, pAuthorId, pStatus, pFav, pPmId, pRowCount,
                                                pHighlighted, pExtProp, pExtPropValue, pLng,
                                                CfgVar.USE_LNG_FILTERING, CfgVar.USE_LNG_FILTERING_NULL_ALLOWED, projectId, pMemberId);
            var mapper = new Mapper<EntityIdea>();
            return ServicesIdea.MapDelegates(mapper.MapList(ds));
        }

        public static bool HasIdeaAccess(int pIdeaId, int pMemberId)
        {
            // Cached per idea and member under "CacheManager_HasIdeaAccess_{idea}_{member}" with
            // lifetime argument 60, so a change in access may not show until the entry is
            // replaced.
            return CacheManager<bool>.Get(string.Format("CacheManager_HasIdeaAccess_{0}_{1}", pIdeaId, pMemberId), () => DalPMember.HasIdeaAccess(pIdeaId, pMemberId), 60, false);
        }

        public static bool HasMessageAccess(int pMessageId, string pObjectType, int pMemberId)
        {
            // Not cached, unlike HasIdeaAccess.
            return DalPMember.HasMessageAccess(pMessageId, pObjectType, pMemberId);
        }

        public static bool HasEventAccess(int pEventId, int pMemberId)
        {
            // Events are checked as messages of object type "E".
            return HasMessageAccess(pEventId, "E", pMemberId);
        }

        #endregion

        #region notifications

        /// <summary>
        /// Cached per argument set: for member 7 with defaults the key is
        /// "CachedNotifications__True_31_7", since an empty lng leaves nothing between the
        /// underscores and a bool formats as "True".
        /// </summary>
        public static DataSet GetNotificationForLatestActivity(int pMemberId, string pLng = "", bool pAllowNullLng = true, int pDeltaDay = 31)
        {
            return CacheManager<DataSet>.Get(string.Format("CachedNotifications_{0}_{1}_{2}_{3}", pLng, pAllowNullLng, pDeltaDay, pMemberId),
                                            () => DalPMember.GetNotificationForLatestActivity(pLng, pAllowNullLng, pDeltaDay, pMemberId), 60, false);
        }
        /// <summary>
        /// Cached under the same "CachedNotifications_..." key format as
        /// GetNotificationForLatestActivity, but the query behind it is
        /// DalPMember.GetNotificationForLatestActivityBk.
        /// </summary>
        public static DataSet GetNotificationForLatestActivityBk(int pMemberId, string pLng = "", bool pAllowNullLng = true, int pDeltaDay = 31)
        {
            return CacheManager<DataSet>.Get(string.Format("CachedNotifications_{0}_{1}_{2}_{3}", pLng, pAllowNullLng, pDeltaDay, pMemberId),
                                            () => DalPMember.GetNotificationForLatestActivityBk(pLng, pAllowNullLng, pDeltaDay, pMemberId), 60, false);
        }

        #endregion

        #region event

        /// <summary>
        /// Defaults: idea id -1, empty registration status, upcoming only and no highlight filter;
        /// the last DAL argument is always an empty string here, while GetIdeaEventsForWS passes
        /// catList there.
        /// </summary>
        public static List<EntityIdeaEvent> GetIdeaEvents(int pIdeaId = -1, string pRegStatus = "",
                                                             bool pUpcomingOnly = true, bool pHighlightedOnly = false, int pMemberId = 0)
        {
            using (DataSet ds = DalPMember.GetIdeaEvents(pIdeaId, pRegStatus,
                                                        pUpcomingOnly, pHighlightedOnly, pMemberId, ""))
            {
                var mapper = new Mapper<EntityIdeaEvent>();
                return mapper.MapList(ds);
            }
        }

        /// <summary>
        /// Same arguments and defaults as GetIdeaEvents, but runs the DAL's WithoutDestinations
        /// query.
        /// </summary>
        public static List<EntityIdeaEvent> GetIdeaEventsWithoutDestinations(int pIdeaId = -1, string pRegStatus = "",
                                                             bool pUpcomingOnly = true, bool pHighlightedOnly = false, int pMemberId = 0)
        {
            using (DataSet ds = DalPMember.GetIdeaEventsWithoutDestinations(pIdeaId, pRegStatus,
                                                        pUpcomingOnly, pHighlightedOnly, pMemberId, ""))
            {
                var mapper = new Mapper<EntityIdeaEvent>();
                return mapper.MapList(ds);
            }
        }

        /// <summary>
        /// One event for the member, mapped from a single row.
        /// </summary>
        public static EntityIdeaEvent GetIdeaEvent(int eventId, int pMemberId)
        {
            DataSet ds = DalPMember.GetIdeaEvent(eventId, pMemberId);
            var mapper = new Mapper<EntityIdeaEvent>();
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// The only event-list method here that forwards a category list (catList) to the DAL.
        /// </summary>
        public static List<EntityIdeaEvent> GetIdeaEventsForWS(int pIdeaId = -1, string pRegStatus = "", bool pUpcomingOnly = true, bool pHighlightedOnly = false, int pMemberId = 0, string catList = "")
        {
            DataSet ds = DalPMember.GetIdeaEventsForWS(pIdeaId, pRegStatus, pUpcomingOnly, pHighlightedOnly, pMemberId, catList);
            var mapper = new Mapper<EntityIdeaEvent>();
            return mapper.MapList(ds);
        }

        public static bool RequestEventRegistration(int pEventId, int pMemberId)
        {
            // True only when the DAL returns a count above zero; zero or a negative result reads
            // as not registered.
            return DalPMember.RequestEventRegistration(pEventId, pMemberId) > 0;
        }

        public static bool CancelEventRegistration(int eventId, int pMemberId, string lng, string status = "CANCELED")
        {
            try
            {
                // The registration is updated first, with a null attendance, and its new status is
                // the same string later given to the linked task.
                DalPMember.UpdateEventRegistration(eventId, pMemberId, status, null);
                //update the status of the linked task
                EventIdea entEvent = ServicesEvent.GetLinkedIdea(eventId);
                // The linked task is found from the member, the event's linked idea and the event
                // id, and gets the same status string as the registration, so both records report
                // the same state after a cancellation.
                // An event with no linked idea, or a member with no task for it, has no task to update.
                EntityIdeaAsgn task = entEvent != null ? IdeaAsgn.Get(pMemberId, entEvent.IdeaId, eventId) : null;
                if (task != null)
                {
                    IdeaAsgn.UpdateStatus(task.IdeaAsgnId, status);
                }

                var member = ServicesPMember.Get(pMemberId);
                var m_event = ServicesMessage.Get(eventId);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is logged with the event and member ids and
                // reported as false instead of being thrown.
                _log.Error(String.Format("CancelEventRegistration failed for event {0} and member {1}", eventId, pMemberId), ex);
                return false;
            }
        }

        /// <summary>
        /// Parameters come in a different order from the DAL call, which takes event, member,
        /// status, attendance; pMemberId defaults to 0.
        /// </summary>
        public static void UpdateEventRegistration(int pEventId, string status, EventRegistrationAttendance? attendance = null, int pMemberId = 0)
        {
            DalPMember.UpdateEventRegistration(pEventId, pMemberId, status, attendance);
        }

        #endregion

        #region tag

        /// <summary>
        /// Root category tree in a language for the member, mapped without tag delegates.
        /// </summary>
        public static IEnumerable<EntityTag> GetRootCategoryTree(string pLng, int pMemberId)
        {
            var mapper = new Mapper<EntityTag>();
            DataSet ds = DalPMember.GetRootCategoryTree(pLng, pMemberId);
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Defaults pass system tag 0 and empty language and ext prop filters to the DAL.
        /// </summary>
        public static List<EntityTag> GetUsedCategoryTree(int pSystemTagId = 0, string pLng = "", int pMemberId = 0, string extProp = "", string extPropValue = "")
        {
            using (DataSet ds = DalPMember.GetUsedCategoryTree(pSystemTagId, pLng, pMemberId, extProp, extPropValue))
            {
                var mapper = new Mapper<EntityTag>();
                return mapper.MapList(ds);
            }
        }

        public static List<EntityTag> GetCategoryTree(int parentCategory, string lng, int pMemberId)
        {
            // Cached per parent, language and member with lifetime argument 5; the ext prop
            // filters are fixed to empty strings, and tags get delegates from
            // ServicesTag.MapDelegates.
            using (DataSet ds = CacheManager<DataSet>.Get(string.Format("CachedGetCategoryTree_{0}_{1}_{2}", parentCategory, lng, pMemberId),
                                                    () => DalPMember.GetCategoryTree(parentCategory, lng, pMemberId, "", ""), 5, false))
            {
                var mapper = new Mapper<EntityTag>();
                return ServicesTag.MapDelegates(mapper.MapList(ds));
            }
        }

        #endregion

        #region badges
        /// <summary>
        /// Badges for the member, mapped straight from the DAL rows.
        /// </summary>
        public static List<EntityMemberBadge> GetBadges(int pMemberId)
        {
            var mapper = new Mapper<EntityMemberBadge>();
            DataSet ds = DalPMember.GetBadges(pMemberId);
            return mapper.MapList(ds);
        }
        #endregion

        #region Entreprises
        /// <summary>
        /// The DAL takes the member id before the role, the reverse of this method's parameters;
        /// role and member both default to 0.
        /// </summary>
        public static void AddOrganisation(int pOrgId, int role = 0, int pMemberId = 0)
        {
            DalPMember.AddOrganisation(pOrgId, pMemberId, role);
        }

        /// <summary>
        /// Removes the link between the organisation and the member; pMemberId defaults to 0.
        /// </summary>
        public static void RemoveOrganisation(int pOrgId, int pMemberId = 0)
        {
            DalPMember.RemoveOrganisation(pOrgId, pMemberId);
        }

        public static List<EntityOrganization> GetOrganisations(int pMemberId, bool isthelowest = false, OrganizationMemberRole? role = null, string lng = "")
        {
            // Reads through DalOrganisation rather than DalPMember; the result of
            // ServicesOrganisation.MapDelegates is turned into a List with ToList.
            DataSet ds = DalOrganisation.GetOrganisations(pMemberId, isthelowest, role, lng);
            var mapper = new Mapper<EntityOrganization>();
            return ServicesOrganisation.MapDelegates(mapper.MapList(ds)).ToList();
        }

        public static List<EntityOrganization> GetOrganisations(int projectMemberId, string culture)
        {
            // MapDelegate wires this overload in as GetOrganizations: any depth and no role
            // filter, only the culture.
            return GetOrganisations(projectMemberId, false, null, culture);
        }
        #endregion

        #region CommmentsCounter
        /// <summary>
        /// Count taken straight from the DAL.
        /// </summary>
        public static int GetNbComments(int pMemberId)
        {
            return DalPMember.GetNbComments(pMemberId);
        }
        /// <summary>
        /// Count taken straight from the DAL.
        /// </summary>
        public static int GetNbLikesOnCommentFromPosts(int pMemberId)
        {
            return DalPMember.GetNbLikesOnCommentFromPosts(pMemberId);
        }

        /// <summary>
        /// Count of idea likes, taken straight from the DAL.
        /// </summary>
        public static int GetPMemberNbIdeaLikes(int pMemberId)
        {
            return DalPMember.GetPMemberNbIdeaLikes(pMemberId);
        }
        #endregion

        #region idea by memberId
        /// <summary>
        /// Ideas for the member sorted by pSortKind and limited by pRowCount, with idea delegates.
        /// </summary>
        public static List<EntityIdea> GetIdeas(string pSortKind,int pRowCount = 0, int pMemberId = 0)
        {
            DataSet ds = DalPMember.GetIdeas(pSortKind,pRowCount, pMemberId);
            var mapper = new Mapper<EntityIdea>();
            return ServicesIdea.MapDelegates(mapper.MapList(ds));
        }

        public static List<EntityIdea> GetIdeas(int pMemberId, int pRowCount = 0)
        {
            // Uses sort kind "default"; note the member id comes first in this overload and last
            // in the other.
            return GetIdeas("default", pRowCount, pMemberId);
        }
        #endregion

        #region comments by member

        public static List<EntityComment> GetAllComments(int pRowCount = 0, int pMemberId = 0)
        {
            var mapper = new Mapper<EntityComment>();
            // The DAL returns every comment for the member; the row limit is applied here in
            // memory.
            DataSet ds = DalPMember.GetAllComments(pMemberId);
            var comments = mapper.MapList(ds);
            // For example pRowCount 5 keeps the first five mapped comments; 0 or a negative value
            // returns the whole list.
            return pRowCount > 0 ? comments.Take(pRowCount).ToList() : comments;
        }
        #endregion

        public static bool SetDownloadedIdea(int ideaId, int pMemberId)
        {
            // Records the download and passes back the DAL's success flag.
            return DalPMember.SetDownloadedIdea(ideaId, pMemberId);
        }

        public static List<EntityIdea> GetDownloadedIdeas(int pMemberId, int projectId)
        {
            // Downloaded ideas for the member within a project, with idea delegates.
            DataSet ds = DalPMember.GetDownloadedIdeas(pMemberId, projectId);
            var mapper = new Mapper<EntityIdea>();
            return ServicesIdea.MapDelegates(mapper.MapList(ds));
        }

        public static List<EntityIdea> GetIdeasByAuthor(int pMemberId,int projectId)
        {
            // Ideas authored by the member in the project, with idea delegates.
            DataSet ds = DalPMember.GetIdeasByAuthor(pMemberId, projectId);
            var mapper = new Mapper<EntityIdea>();
            return ServicesIdea.MapDelegates(mapper.MapList(ds));
        }

        #region tasks
        public static List<EntityIdeaAsgn> GetIdeaAsgn(int pmemberId)
        {
            // A task id of 0 asks for all of the member's tasks, mapped as a list.
            DataSet ds = DalPMember.GetIdeaAsgn(pmemberId, 0);
            var mapper = new Mapper<EntityIdeaAsgn>();
            return mapper.MapList(ds);
        }
        public static EntityIdeaAsgn GetIdeaAsgn(int pmemberId, int ideaAsgnId)
        {
            // The same DAL query with a specific task id, mapped from a single row.
            DataSet ds = DalPMember.GetIdeaAsgn(pmemberId, ideaAsgnId);
            var mapper = new Mapper<EntityIdeaAsgn>();
            return mapper.MapRow(ds);
        }
        #endregion

        /// <summary>
        /// Changes the given list in place and returns the same list, so callers can chain it with
        /// MapList.
        /// </summary>
        public static List<EntityPMember> MapDelegates(List<EntityPMember> projectMembers)
        {
            foreach (var projectMember in projectMembers)
                MapDelegate(projectMember);

            return projectMembers;
        }

        /// <summary>
        /// Sets the entity's lazy accessors to call back into ServicesMember, ServicesGravatar and
        /// this class; a null argument is returned unchanged.
        /// </summary>
        public static EntityPMember MapDelegate(EntityPMember projectMember)
        {
            if (projectMember != null)
            {
                projectMember.GetMember = t => ServicesMember.Get(t);
                projectMember.GetAvatarUrl = t => ServicesGravatar.GetAvatarUrl(t);
                projectMember.GetOrganizations = (t, culture) => GetOrganisations(t, culture);
                projectMember.GetDestinations = (t, b) => GetLists(t, b);
                projectMember.GetExtProps = (t, culture) => GetExtProps(t, culture);
                projectMember.GetCompetencies = (t, culture) => GetCompetencies(t, culture);
            }
            return projectMember;
        }

        public static List<EntityExtentedProperty> GetExtProps(int projectMemberId, string culture)
        {
            // Culture-aware overload; it is the one MapDelegate wires in as GetExtProps.
            DataSet ds = DalPMember.GetExtProps(projectMemberId, culture);
            Mapper<EntityExtentedProperty> mapper = new Mapper<EntityExtentedProperty>();
            return mapper.MapList(ds);
        }

        public static List<EntityExtentedProperty> GetExtProps(int projectMemberId)
        {
            // Culture-free overload; the mapped list is built before the using block disposes the
            // data set.
            using (DataSet ds = DalPMember.GetExtProps(projectMemberId))
            {
                Mapper<EntityExtentedProperty> mapper = new Mapper<EntityExtentedProperty>();
                return mapper.MapList(ds);
            }
        }

        public static bool HasRoleOnOrganization(int pmemberId, int organizationId, OrganizationMemberRole role)
        {
            // Role check taken straight from the DAL for the member and organisation.
            return DalPMember.HasRoleOnOrganization(pmemberId, organizationId, role);
        }

        #region event subscribe

        public static EntityEventRegistration GetEventRegistrationByEvent(int projectMemberId, int eventId)
        {
            // Reads through DalEvent; the member id comes first, then the event id.
            DataSet ds = DalEvent.GetEventRegistrationByEvent(projectMemberId, eventId);
            Mapper<EntityEventRegistration> mapper = new Mapper<EntityEventRegistration>();
            return mapper.MapRow(ds);
        }

        public static EntityEventRegistration GetEventRegistrationById(int Id)
        {
            // Looks up one registration by its own id, mapped from a single row.
            DataSet ds = DalEvent.GetEventRegistrationById(Id);
            Mapper<EntityEventRegistration> mapper = new Mapper<EntityEventRegistration>();
            return mapper.MapRow(ds);
        }


        public static DataSet GetFilteredIdeas(EntityResourceSearch resourceSearch)
        {
            // The search object passed in is changed: both language flags are overwritten from
            // CfgVar, set true only when the setting equals 1.
            resourceSearch.UseLanguageFilter = CfgVar.USE_LNG_FILTERING == 1;
            resourceSearch.UseLanguageFilterNullAllowed = CfgVar.USE_LNG_FILTERING_NULL_ALLOWED == 1;
           
            // Returns the raw DataSet so the caller maps it.
            return DalPMember.GetFilteredIdeas(resourceSearch);
        }

        public static int GetPersonalViewCount(int pmemberId, int ideaId, int projectId)
        {
            // View count for one member, idea and project, taken straight from the DAL.
            return DalPMember.GetPersonalViewCount(pmemberId, ideaId, projectId);
        }

        public static DateTime? GetLastResourceViewed(int memberId, int resourceId)
        {
            // Null passes through when the DAL reports no view.
            return DalPMember.GetLastResourceViewed(memberId, resourceId);
        }

        public static DateTime? GetLastResourceLaunched(int memberId, int resourceId)
        {
            // Null passes through when the DAL reports no launch.
            return DalPMember.GetLastResourceLaunched(memberId, resourceId);
        }

        #endregion

        #region old collaborator

        public static List<EntityPMember> GetProjectMembersByRole(int projectId, ProjectMemberRole role)
        {

            // Members holding the role in the project, mapped without delegates.
            DataSet ds = DalPMember.GetProjectMembersByRole(projectId, role);
            var mapper = new Mapper<EntityPMember>();
            return mapper.MapList(ds);
        }

        public static ProjectMemberRole GetRoles(int projectMemberId)
        {
            return DalPMember.GetRoles(projectMemberId);
        }

        public static bool SetRoles(int projectMemberId, ProjectMemberRole role)
        {
            // The role enum is cast to int for the DAL; the bool result is passed back as is.
            return DalPMember.SetRoles(projectMemberId, (int)role);
        }

        public static bool DeleteRole(int projectMemberId)
        {
            // Passes back the DAL's bool for the delete.
            return DalPMember.DeleteRole(projectMemberId);
        }

        #endregion

        #region gestion des kells
        /// <summary>
        /// Same pattern as GetProjectMemberIdByExtProp: "pm_id" values from the first table, or an
        /// empty list when IsDataSetValid fails.
        /// </summary>
        public static List<int> GetProjectMemberByOrganisationAndJob(int OrganisationId, string Job)
        {
            var projectMemberIds = new List<int>();
            using (var ds = DalPMember.GetProjectMemberByOrganisationAndJob(OrganisationId, Job))
            {
                if (ds.IsDataSetValid())
                    projectMemberIds = ds.Tables[0].AsEnumerable().Select(row => row.Field<int>("pm_id")).ToList();
            }
            return projectMemberIds;
        }
        #endregion

        #region tags of type currency
        public static IEnumerable<EntityTag> GetUsedSystemTags(int rowCount, int projectId, int projectMemberId, bool guestmodeSessionEnabled = false)
        {
            // Rows map to EntitySysTag; returning that list as IEnumerable<EntityTag> works
            // through covariance, so EntitySysTag must be an EntityTag.
            using (DataSet ds = DalPMember.GetUsedSystemTags(rowCount, projectId, projectMemberId, guestmodeSessionEnabled))
            {
                var mapper = new Mapper<EntitySysTag>();
                return mapper.MapList(ds);
            }
        }
        #endregion
    }
}
