/*
 * Serves ideas (also called resources) to the rest of the program. Reads fetch a DataSet from
 * Dal.Idea.DalIdea, map it with Mapper<T>, and usually pass idea entities through MapDelegates, so
 * related data such as tags, documents, events and progression loads only on demand. Several reads
 * go through CacheManager under string keys built from ids and the current culture, and Save and
 * SetExtProp remove the keys they affect. Writes that change searchable text call UpdateLucene.
 * Per-member values read the current project member from Common, using id 0 when there is none.
 */
using System;
using System.Web;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Entities;
using galrovex;
using kernel;
using kernel.Enums;

namespace Services
{
    /// <summary>
    /// A static class with no fields. Shared state lives only in CacheManager entries and in
    /// Common's current project, culture and member.
    /// </summary>
    public static class ServicesIdea
    {
        /// <summary>
        /// With enableCache, it tries the cached project-wide resource table first, then a per-idea
        /// cache entry. Without it, it reads the database directly. A call with one argument binds
        /// to the Get(int) overload below, which forwards here with true.
        /// </summary>
        public static Entities.EntityIdea Get(int ideaId, bool enableCache = true)
        {
            EntityIdea e = null;
            DataSet ds;
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            if (enableCache)
            {
                // The project-wide lookup needs a web session and a positive current project id.
                // Calls made outside an HTTP request skip straight to the per-idea cache entry.
                if (HttpContext.Current != null
                        && HttpContext.Current.Session != null
                        && Common.CurrentProjectId > 0)
                {
                    // One cached DataSet holds every resource of the project under a key such as
                    // CachedProjectResources_5 for project 5, so many Get calls share one load.
                    // Save removes this key after it updates an idea.
                    using (DataSet allIdeas = CacheManager<DataSet>.Get(
                       string.Format("CachedProjectResources_{0}", Common.CurrentProjectId),
                        () => Dal.Idea.DalIdea.GetAllResources(Common.CurrentProjectId), 20, false))
                    {
                        if (Utils.IsDataSetValid(allIdeas))
                        {
                            // Scans table 0 for the row whose idea_id equals the requested id.
                            // FirstOrDefault gives null when the idea is absent from the cached
                            // project table, which sends control to the per-idea fallback below.
                            DataRow dataItem = allIdeas.Tables[0]
                                .AsEnumerable()
                                .Where(x => x.Field<int>("idea_id") == ideaId)
                                .FirstOrDefault();

                            if (dataItem != null)
                            {
                                // Maps only the matching row, then attaches the lazy delegates
                                // before returning.
                                return MapDelegates(eiMapper.Map(dataItem));
                            }
                        }
                    }
                }

               // Reached when there is no session, no current project, an invalid cached table or
               // no matching row. The single idea is then cached under CachedIdea_{id} with the
               // same 20 expiry, and Save removes this key before its update.
               ds = CacheManager<DataSet>.Get(
                        string.Format("CachedIdea_{0}", ideaId),
                        () => Dal.Idea.DalIdea.Load(ideaId), 20, false);

                return MapDelegates(eiMapper.MapRow(ds));
            }
            else
            {

                // The uncached path. Create uses it so the row it has just inserted is read from
                // the database rather than from a cache entry built earlier.
                ds = Dal.Idea.DalIdea.Load(ideaId);
                e = MapDelegates(eiMapper.MapRow(ds));
                return e;
            }
        }

        /// <summary>
        /// The compiler picks this overload for Get(id) calls, because a candidate that needs no
        /// omitted optional parameter wins. It always takes the cached path.
        /// </summary>
        public static EntityIdea Get(int ideaId)
        {
            return Get(ideaId, true);
        }

        /// <summary>
        /// Uses its own key, CachedIdeaLong_{id}, with a 600 expiry, and skips the project-wide
        /// table. Save removes only the CachedIdea_ and CachedProjectResources_ keys, so this entry
        /// keeps its content until it expires.
        /// </summary>
        public static EntityIdea GetLongCached(int ideaId)
        {
            DataSet ds = CacheManager<DataSet>.Get(string.Format("CachedIdeaLong_{0}", ideaId), () => Dal.Idea.DalIdea.Load(ideaId), 600, false);
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            return MapDelegates(eiMapper.MapRow(ds));
        }

        /// <summary>
        /// Reads straight from the database with no cache and skips MapDelegates, so the returned
        /// entity's delegate properties stay unassigned.
        /// </summary>
        public static EntityIdea GetSimple(int ideaId)
        {
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            DataSet ds = Dal.Idea.DalIdea.Load(ideaId);
            return eiMapper.MapRow(ds);
        }

        /// <summary>
        /// Returns every idea that matches the project and code, each with its delegates attached.
        /// </summary>
        public static IEnumerable<EntityIdea> GetByCode(int projectId, string code)
        {
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            DataSet ds = Dal.Idea.DalIdea.LoadByCode(projectId, code);
            return MapDelegates(eiMapper.MapList(ds));
        }

        /// <summary>
        /// Loads the ideas whose parent is the given idea. Save writes that link from
        /// idea.ParentIdeaId.
        /// </summary>
        public static IEnumerable<EntityIdea> GetByParentId(int parentIdeaId)
        {
            DataSet ds = Dal.Idea.DalIdea.GetByParentId(parentIdeaId);
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            return MapDelegates(eiMapper.MapList(ds));
        }

        /// <summary>
        /// Add translation for label (title)
        /// </summary>
        /// <param name="language"></param>
        /// <param name="value"></param>
        /// <param name="ideaId"></param>
        /// <returns></returns>
        public static bool AddTranslation(string language, string value, int ideaId)
        {
            // The DAL result counts as success only when it is greater than zero. Zero or a
            // negative count gives false.
            bool ret = false;
            if (Dal.Idea.DalIdea.AddTranslation(ideaId, language, value) > 0)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Add translation for description
        /// </summary>
        /// <param name="language"></param>
        /// <param name="value"></param>
        /// <param name="ideaId"></param>
        /// <returns></returns>
        public static bool AddDescriptionTranslation(string language, string value, int ideaId)
        {
            // Applies the same greater-than-zero rule as AddTranslation, for the description text.
            bool ret = false;
            if (Dal.Idea.DalIdea.AddDescriptionTranslation(ideaId, language, value) > 0)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Get the translated label
        /// </summary>
        /// <param name="ideaId"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public static string GetTranslatedLabel(int ideaId, string language)
        {
            // The DAL takes the language before the id, the reverse of this method's parameter
            // order. The label is the first cell of the table named result. An invalid DataSet
            // gives an empty string rather than null.
            DataSet ds = Dal.Idea.DalIdea.GetTranslatedLabel(language, ideaId);
            string ret = "";
            if (Utils.IsDataSetValid(ds))
            {
                ret = ds.Tables["result"].Rows[0][0].ToString();
            }
            return ret;
        }

        public static string GetTranslatedDescription(int ideaId, string language)
        {
            // Same shape as GetTranslatedLabel: the first cell of the result table, or an empty
            // string when the DataSet is not valid.
            DataSet ds = Dal.Idea.DalIdea.GetTranslatedDescription(language, ideaId);
            string ret = "";
            if (Utils.IsDataSetValid(ds))
            {
                ret = ds.Tables["result"].Rows[0][0].ToString();
            }
            return ret;
        }

        public static Entities.EntityIdea GetByExtId(int projectId, string extId, int systemTagId = 0)
        {
            // Maps the first matching row for the external id into one idea with delegates
            // attached. A systemTagId of 0 is forwarded as it stands.
            DataSet ds = Dal.Idea.DalIdea.LoadByExtId(projectId, extId, systemTagId);
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            return MapDelegates(eiMapper.MapRow(ds));
        }

        public static EntityIdea GetByMediaId(int mediaId)
        {
            // Scoped to Common.CurrentProjectId, so the result depends on which project is current
            // when this runs.
            DataSet ds = Dal.Idea.DalIdea.GetByMediaId(Common.CurrentProjectId, mediaId);
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            return MapDelegates(eiMapper.MapRow(ds));
        }

        public static Entities.EntityIdea GetByExtValue(string key, string value, int? projectId = null)
        {
            // Only the first row is used, even when several ideas carry the key and value. Its
            // idea_id is parsed from text, so a DBNull or non-numeric cell yields null instead of
            // throwing.
            var ideaDatas = Dal.Idea.DalIdea.LoadByExtValue(key, value, projectId);
            if (Utils.IsDataSetValid(ideaDatas))
            {
                int ideaId;
                if (int.TryParse(ideaDatas.Tables[0].Rows[0]["idea_id"]?.ToString(), out ideaId))
                {
                    // The id is resolved again through the cached Get, so the result carries
                    // delegates and matches other cached reads.
                    return Get(ideaId);
                }
            }
            return null;
        }

        public static IEnumerable<int> GetAllByExtValue(string key, string value)
        {
            // Returns the ids of every matching idea, read without caching and with null passed as
            // the project id. The Select is deferred, so the rows are only read when the caller
            // enumerates.
            return Dal.Idea.DalIdea.LoadByExtValue(key, value, null).Tables[0].AsEnumerable().Select(row => row.Field<int>("idea_id"));
        }

        /// <summary>
        /// Runs the same lookup as GetAllByExtValue, passing only key and value, but returns mapped
        /// entities with delegates instead of ids.
        /// </summary>
        public static IEnumerable<Entities.EntityIdea> GeAlltByExtValue(string key, string value)
        {
            DataSet ds = Dal.Idea.DalIdea.LoadByExtValue(key, value);
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            return MapDelegates(eiMapper.MapList(ds));
        }

        public static IEnumerable<Entities.EntityIdea> GetAll(int projectId, int? systemTagId = null)
        {
            DataSet ds = Dal.Idea.DalIdea.GetAll(projectId, systemTagId);
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            return MapDelegates(eiMapper.MapList(ds));
        }

        public static IEnumerable<Entities.EntityIdea> GetByExtId(int projectId, string extId, List<string> epKeys, List<string> epValues)
        {
            DataSet ds = Dal.Idea.DalIdea.LoadByExtId(projectId, extId, epKeys, epValues);
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            return MapDelegates(eiMapper.MapList(ds));
        }

        /// <summary>
        /// Creates an idea, then loads it back, stores trimmed text, sets its language property,
        /// saves and reindexes it, and sends notifications. Returns null when nothing was created.
        /// </summary>
        public static EntityIdea Create(int projectId, int authorId, string title, string content)
        {
            EntityIdea e = null;
            // The title is trimmed before the emptiness check, so a whitespace-only title creates
            // nothing and the method returns null. A null title throws here.
            title = title.Trim();
            // Content may be null and stays null. For example, "  a<br>b  " becomes "a<br />b".
            // Replace is case-sensitive, so <BR> is left unchanged.
            content = content?.Trim().Replace("<br>", "<br />");
            if (!string.IsNullOrEmpty(title))
            {
                // Only a positive id counts as a created row. Otherwise e stays null and none of
                // the follow-up steps run.
                var ideaId = Dal.Idea.DalIdea.Create(projectId, authorId, title, content);
                if (ideaId > 0)
                {
                    // Read without the cache so no earlier entry can hide the new row. The trimmed
                    // title and content then overwrite what was read, and the Save below writes
                    // them back.
                    e = ServicesIdea.Get(ideaId, false);
                    e.Content = content;
                    e.Title = title;
                    // Every new idea gets the lng extended property, set to the configured default
                    // culture, before its first Save.
                    SetExtProp("lng", CfgVar.DEFAULT_CULTURE, e.IdeaId);
                    // This Save clears the idea's cache keys and, because true is passed, also
                    // reindexes it in Lucene.
                    Save(e, true);
                    // The project-wide NIDE notification goes out only after the save, so it
                    // refers to a stored idea.
                    ServicesProject.AllNotification(ServicesProject.Get(projectId), "NIDE", ideaId);
                    // Uses the two-argument Notify, which calls the DAL directly without first
                    // checking IsNotificationOn.
                    Notify(authorId, ideaId);
                }
            }
            return e;
        }

        public static bool Save(Entities.EntityIdea idea, bool updateLucene = true)

        {
            // The per-idea key is removed before the update and the project-wide resources key
            // after it. Get can read from either entry, so both are removed.
            CacheManager<string>.Remove(string.Format("CachedIdea_{0}", idea.IdeaId));

            Dal.Idea.DalIdea.Update(idea.Title, idea.Content, idea.Status, idea.Highlighted, idea.Illustration, idea.ExtId, idea.ExtLink, idea.CreationDate, idea.AuthorId, idea.IdeaId, idea.Published, idea.ParentIdeaId, idea.MediaId, idea.HighlightedFrom, idea.HighlightedTo, idea.IsSessionLibre, null, idea.Code);
            CacheManager<string>.Remove(string.Format("CachedProjectResources_{0}", idea.ProjectId));

            // Reindexing runs only when updateLucene is set. The method returns true in every
            // case, because the Update result is not read.
            if (updateLucene)
            {
                UpdateLucene(idea.IdeaId);
            }

            return true;
        }

        /// <summary>
        /// Returns 1 in every case; the outcome of the DAL call is not read.
        /// </summary>
        public static int CloseAsDuplicate(int pMasterId, int pCloserId, int ideaId)
        {
            Dal.Idea.DalIdea.CloseAsDuplicate(pMasterId, pCloserId, ideaId);
            return 1;
        }


        /// <summary>
        /// Add a tag by its label
        /// </summary>
        /// <param name="pTag"></param>
        /// <param name="ideaId"></param>
        /// <param name="pUpdateLucene"></param>
        public static void AddTag(string pTag, int ideaId, Boolean pUpdateLucene = true)
        {
            // Empty or whitespace-only labels are ignored, but the untrimmed label is what reaches
            // the DAL. A null label throws at Trim.
            if (pTag.Trim() != "")
            {
                // pUpdateLucene is also passed to the DAL, before the separate UpdateLucene call
                // below.
                Dal.Idea.DalIdea.AddTag(pTag, pUpdateLucene, ideaId);

                if (pUpdateLucene)
                {
                    UpdateLucene(ideaId);
                }
            }
        }

        /// <summary>
        /// Add an existing tag
        /// </summary>
        /// <param name="pTagId"></param>
        /// <param name="ideaId"></param>
        /// <param name="pUpdateLucene"></param>
        public static void AddTag(int pTagId, int ideaId, Boolean pUpdateLucene = true)
        {
            // Attaches an existing tag by id. Unlike the label overload, it has no blank check.
            Dal.Idea.DalIdea.AddTag(pTagId, pUpdateLucene, ideaId);
            if (pUpdateLucene)
            {
                UpdateLucene(ideaId);
            }
        }

        public static void RemoveTag(int pTagId, int ideaId, Boolean pDeleteIfNonUsed = true, Boolean pUpdateLucene = true)
        {
            // pDeleteIfNonUsed is forwarded unchanged to the DAL. pUpdateLucene only controls the
            // reindex here and is not passed down.
            Dal.Idea.DalIdea.RemoveTag(pTagId, pDeleteIfNonUsed, ideaId);

            if (pUpdateLucene)
            {
                UpdateLucene(ideaId);
            }
        }
        /// <summary>
        /// Get all resource keywords
        /// </summary>
        /// <param name="pRowCount"></param>
        /// <param name="ideaId"></param>
        /// <param name="lng">Language</param>
        /// <returns></returns>
        public static List<EntityTag> GetTags(int ideaId, int pRowCount = 0, string lng = "")
        {
            // A null, empty or whitespace language falls back to the current culture. This
            // overload is never cached, unlike the one-argument GetTags below.
            if (string.IsNullOrWhiteSpace(lng))
            {
                lng = Common.CurrentCulture;
            }
            DataSet ds = Dal.Idea.DalIdea.GetTags(pRowCount, ideaId, lng);
            Mapper<EntityTag> eiMapper = new Mapper<EntityTag>();

            return eiMapper.MapList(ds);
        }

        /// <summary>
        /// A one-argument GetTags(id) call binds here, not to the overload with defaults. In the
        /// interpolated key, {0} is the constant 0, so idea 42 under culture en yields
        /// GetTags_0_42_en, cached for 60.
        /// </summary>
        public static List<EntityTag> GetTags(int ideaId)
        {
            using (DataSet allResourceTags = CacheManager<DataSet>.Get(
                $"GetTags_{0}_{ideaId}_{Common.CurrentCulture}",
                () => Dal.Idea.DalIdea.GetTags(0, ideaId, Common.CurrentCulture),
                60,
                false))
            {
                Mapper<EntityTag> eiMapper = new Mapper<EntityTag>();
                return eiMapper.MapList(allResourceTags);
            }
        }

        public static List<EntityTag> GetTranslatedTags(int ideaId, string lng = null, int rowCount = 0, bool isSystem = false, bool IsCategory = false)
        {
            // Every argument is part of the key. A null lng prints as empty and bools print as
            // True or False, so idea 7 with all defaults gives GetTranslatedTags_7__0_False_False.
            using (DataSet allTranslatedResourceTags = CacheManager<DataSet>.Get(
                $"GetTranslatedTags_{ideaId}_{lng}_{rowCount}_{isSystem}_{IsCategory}",
                () => Dal.Idea.DalIdea.GetTranslatedTags(ideaId, lng, rowCount, isSystem, IsCategory),
                60,
                false))
            {
                Mapper<EntityTag> eiMapper = new Mapper<EntityTag>();
                return eiMapper.MapList(allTranslatedResourceTags);
            }
        }

        public static List<EntitySysTag> GetSystemTags(int ideaId, int pRowCount = 0, string lng = null)
        {
            // The expiry is only 1, far shorter than the 60 used for tags and categories. With
            // pRowCount 0 and lng equal to the current culture, the key matches the one built by
            // the one-argument overload below, so both share one entry.
            using (DataSet ds = CacheManager<DataSet>.Get(
                 $"CachedGetSystemTag_{pRowCount}_{ideaId}_{lng}",
                () => Dal.Idea.DalIdea.GetSystemTags(pRowCount, ideaId, lng),
                    1, false))
            {
                Mapper<EntitySysTag> eiMapper = new Mapper<EntitySysTag>();
                return eiMapper.MapList(ds);
            }
        }

        /// <summary>
        /// Get system tags lists for an idea.
        /// </summary>
        /// <returns></returns>
        public static List<EntitySysTag> GetSystemTags(int ideaId)
        {
            // Used by GetLuceneFlatValue, and it matches the GetSystemTags delegate set in
            // MapDelegates. The key embeds the constant 0 as the row count.
            using (DataSet ds = CacheManager<DataSet>.Get(
                $"CachedGetSystemTag_{0}_{ideaId}_{Common.CurrentCulture}",
                () => Dal.Idea.DalIdea.GetSystemTags(0, ideaId, Common.CurrentCulture),
                   1, false))
            {
                Mapper<EntitySysTag> eiMapper = new Mapper<EntitySysTag>();
                return eiMapper.MapList(ds);
            }
        }

        /// <summary>
        /// Uncached; the DataSet is disposed once its rows are mapped.
        /// </summary>
        public static List<EntityList> GetDestination(int ideaId)
        {
            using (DataSet ds = Dal.Idea.DalIdea.GetDestination(ideaId))
            {
                Mapper<EntityList> eiMapper = new Mapper<EntityList>();
                return eiMapper.MapList(ds);
            }
        }

        /// <summary>
        /// Uncached, and returned without ServicesTag.MapDelegates, unlike the one-argument
        /// overload.
        /// </summary>
        public static List<EntityTag> GetCategories(int ideaId, string lng)
        {
            if (string.IsNullOrWhiteSpace(lng))
            {
                lng = Common.CurrentCulture;
            }

            DataSet ds = Dal.Idea.DalIdea.GetCategories(ideaId, lng);
            Mapper<EntityTag> eiMapper = new Mapper<EntityTag>();
            return eiMapper.MapList(ds);
        }

        /// <summary>
        /// Cached for 60 per idea and culture, and each tag gets its delegates from
        /// ServicesTag.MapDelegates. IsInCategory and GetLuceneFlatValue read through this
        /// overload.
        /// </summary>
        public static List<EntityTag> GetCategories(int ideaId)
        {
            using (DataSet ds = CacheManager<DataSet>.Get(
                $"GetCategories_{ideaId}_{Common.CurrentCulture}",
                () => Dal.Idea.DalIdea.GetCategories(ideaId, Common.CurrentCulture),
                60,
                false))
            {
                Mapper<EntityTag> eiMapper = new Mapper<EntityTag>();
                return ServicesTag.MapDelegates(eiMapper.MapList(ds));
            }
        }

        public static int GetDefaultCategory(int ideaId)
        {
            return Dal.Idea.DalIdea.GetDefaultCategory(ideaId);
        }

        public static int GetDefaultCompetencies(int ideaId)
        {
            return Dal.Idea.DalIdea.GetDefaultCompetencies(ideaId);
        }

        public static void AddCompetencies(int pCompetenciesId, int ideaId)
        {
            Dal.Idea.DalIdea.AddCompetencies(pCompetenciesId, ideaId);
        }
        public static void RemoveCompetencies(int pCompetenciesId, int ideaId)
        {
            Dal.Idea.DalIdea.RemoveCompetencies(pCompetenciesId, ideaId);
        }

        /// <summary>
        /// Reads the cached category list for the current culture. AddCategory and RemoveCategory
        /// do not remove that key, so the answer follows its 60 expiry.
        /// </summary>
        public static bool IsInCategory(int catId, int ideaId)
        {
            return ServicesIdea.GetCategories(ideaId).Any(ctg => ctg.TagId == catId);
        }
        public static void AddDestination(int pListId, int ideaId)
        {
            Dal.Idea.DalIdea.AddDestination(pListId, ideaId);
        }

        public static void RemoveDestination(int pListId, int ideaId)
        {
            Dal.Idea.DalIdea.RemoveDestination(pListId, ideaId);
        }

        /// <summary>
        /// Add category system tag. Not to use with old web service (deprecated)
        /// </summary>
        /// <param name="pCategoryId"></param>
        /// <param name="pUpdateLucene"></param>
        /// <param name="ideaId"></param>
        public static void AddCategory(int pCategoryId, Boolean pUpdateLucene, int ideaId)
        {
            Dal.Idea.DalIdea.AddCategory(pCategoryId, pUpdateLucene, ideaId);

            if (pUpdateLucene)
            {
                UpdateLucene(ideaId);
            }
        }

        /// <summary>
        /// Convenience form that always reindexes after adding the category.
        /// </summary>
        public static void AddCategory(int pCategoryId, int ideaId)
        {
            ServicesIdea.AddCategory(pCategoryId, true, ideaId);
        }


        /// <summary>
        /// Remove a category
        /// </summary>
        /// <param name="pCategoryId"></param>
        /// <param name="ideaId"></param>
        /// <param name="updateLucene"></param>
        public static void RemoveCategory(int pCategoryId, int ideaId, Boolean updateLucene = true)
        {
            // Unlike AddCategory, the Lucene flag is not forwarded to the DAL; it only controls
            // the reindex here.
            Dal.Idea.DalIdea.RemoveCategory(pCategoryId, ideaId);

            if (updateLucene)
            {
                UpdateLucene(ideaId);
            }
        }

        /// <summary>
        /// Returns only the idea_id column of table 0. The shorter overloads pass -1 for any tag id
        /// they do not receive.
        /// </summary>
        public static IEnumerable<int> GetRelatedIdeas(int pPMId, string pLng, bool pAllowNullLng, int pSysTagId, int pExcludeSysTagId, int pRowCount, int ideaId)
        {
            DataSet ds = Dal.Idea.DalIdea.GetRelatedIdeas(pPMId, pLng, pAllowNullLng, pSysTagId, pExcludeSysTagId, pRowCount, ideaId);
            return ds.Tables[0].AsEnumerable().Select(row => row.Field<int>("idea_id"));
        }
        public static IEnumerable<int> GetRelatedIdeas(int pPMId, string pLng, bool pAllowNullLng, int pSysTagId, int pRowCount, int ideaId)
        {
            return GetRelatedIdeas(pPMId, pLng, pAllowNullLng, pSysTagId, -1, pRowCount, ideaId);
        }
        public static IEnumerable<int> GetRelatedIdeas(int pPMId, string pLng, bool pAllowNullLng, int pRowCount, int ideaId)
        {
            return GetRelatedIdeas(pPMId, pLng, pAllowNullLng, -1, pRowCount, ideaId);
        }

        public static IEnumerable<int> GetRelatedIdeas(string pLng, bool pAllowNullLng, int pRowCount, int ideaId)
        {
            return GetRelatedIdeas(0, pLng, pAllowNullLng, pRowCount, ideaId);
        }

        public static IEnumerable<int> GetRelatedIdeas(int pRowCount, int ideaId)
        {
            return GetRelatedIdeas(string.Empty, true, pRowCount, ideaId);
        }

        /// <summary>
        /// The overloads fill in defaults step by step. For GetRelatedIdeas(42) the trace is (0,
        /// 42), then ("", true, 0, 42), then (0, "", true, 0, 42), then (0, "", true, -1, 0, 42),
        /// and finally (0, "", true, -1, -1, 0, 42) reaches the DAL.
        /// </summary>
        public static IEnumerable<int> GetRelatedIdeas(int ideaId)
        {
            return GetRelatedIdeas(0, ideaId);
        }

        /// <summary>
        /// Runs the same query with both tag ids at -1, but returns full entities with delegates
        /// instead of ids.
        /// </summary>
        public static List<EntityIdea> GetRelatedIdeasForWS(int pPMId, string pLng, bool pAllowNullLng, int pRowCount, int ideaId)
        {
            DataSet ds = Dal.Idea.DalIdea.GetRelatedIdeas(pPMId, pLng, pAllowNullLng, -1, -1, pRowCount, ideaId);
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            return MapDelegates(eiMapper.MapList(ds));
        }

        /// <summary>
        /// Sets each delegate property to a method group, so the entity fetches related data only
        /// when a caller invokes it; nothing is loaded here. For overloaded methods, the compiler
        /// binds the overload whose signature matches each property's delegate type. A null idea is
        /// returned unchanged.
        /// </summary>
        public static EntityIdea MapDelegates(EntityIdea idea)
        {
            if (idea != null)
            {
                idea.GetIllustration = GetIllustration;
                idea.GetTranslatedTags = GetTranslatedTags;
                idea.GetDocuments = GetDocuments;
                idea.GetDocumentsWithHub = GetDocumentsWithShare;
                idea.GetCountLike = GetCountLikes;
                idea.GetExtProps = GetExtProps;
                idea.GetDestinations = GetDestination;
                idea.GetEvents = ServicesPMember.GetIdeaEvents;
                idea.GetOrganizations = GetOrganizations;
                idea.GetThemes = GetCategories;
                idea.GetCompetencies = GetCompetencies;
                idea.GetKeywords = GetTags;
                idea.GetSystemTags = GetSystemTags;
                idea.GetBookmarked = IsMarked;
                idea.GetAuthor = ServicesPMember.Get;
                idea.GetComments = GetCommentsDescendant;
                idea.GetMyRate = GetMyVote;
                idea.GetHasUpcomingEvents = ServicesEvent.HasUpcomingIdeaEvents;
                idea.GetProgression = GetProgression;
                idea.GetLaunchText = GetLaunchText;
                idea.GetIsFromStudio = IsResourceFromStudio;
                idea.GetProjectKind = GetProjectKind;
                idea.GetIsLiked = IsLiked;
                // The parent resource is loaded through this class's Get, so it shares the same
                // cache entries.
                idea.GetParentResource = Get;
                idea.GetResourceTraining = IdeaAsgn.GetMine;
                idea.GetOrganizationByListId = ServicesOrganisation.GetByListId;
                idea.GetReferents = ServicesResourceReferents.GetAllByResourceId;
                idea.GetFormat = GetFormatFromResource;
                idea.GetAcceptedRegistrations = ServicesEvent.GetProjectMemberAcceptedEventsInResource;
                idea.GetRecommendation = ServicesRecommendationLib.GetResourcesForDelegate;
                idea.GetActiveSessionResourceTraining = IdeaAsgn.GetActiveSessionMine;
                idea.GetSessions = GetEvents;
                idea.GetMemberScore = GetMemberScore;
            }

            return idea;
        }
        /// <summary>
        /// Updates the entities in place and returns the same list instance. A null list throws in
        /// the foreach.
        /// </summary>
        public static List<EntityIdea> MapDelegates(List<EntityIdea> IdeasList)
        {
            foreach (EntityIdea idea in IdeasList)
            {
                MapDelegates(idea);
            }
            return IdeasList;
        }

        /// <summary>
        /// Gives null when the idea is not found or when ServicesProject.Get returns null for its
        /// project.
        /// </summary>
        public static ProjectKind? GetProjectKind(int resourceId)
        {
            ProjectKind? kind = null;
            EntityIdea res = ServicesIdea.Get(resourceId);
            if (res != null)
            {
                kind = ServicesProject.Get(res.ProjectId)?.Kind;
            }
            return kind;
        }

        /// <summary>
        /// Returns a progress value for the current member: 0, 50 or 100, or for a SPOC whatever
        /// ServicesSpoc computes. A missing current member is treated as member id 0.
        /// </summary>
        public static int GetProgression(int ideaId)
        {
            EntityIdeaAsgn asgnSelf = IdeaAsgn.Get(Common.CurrentPMember?.PMemberId ?? 0, ideaId, 0);

            // A SPOC applies only when ServicesSpoc returns one with a positive DesignerListId.
            // Otherwise the plain assignment-status rules in the else branch decide.
            EntitySpoc spoc = ServicesSpoc.Get(ideaId);
            if (spoc != null && spoc.DesignerListId > 0)
            {
                //if spoc, check owner
                bool isIdeaInstructor = ServicesSpoc.IsInstructor(ideaId, Common.CurrentPMember?.PMemberId ?? 0);
                // The SPOC author and its instructors get 0 whatever their assignment says,
                // because this check comes before the status test.
                if (spoc.AuthorId == (Common.CurrentPMember?.PMemberId ?? 0) || isIdeaInstructor)
                {
                    return 0;//Designer
                }

                if (asgnSelf != null && asgnSelf.Status == "C")
                {
                    return 100;//Closed
                }

                return ServicesSpoc.GetPercentProgression(ideaId, Common.CurrentPMember?.PMemberId ?? 0, 0, spoc.ParentIdeaId, ideaId);
            }
            else
            {
                if (asgnSelf != null)
                {
                    if (asgnSelf.Status == "I")
                    {
                        return 50;//in progress, has all info for kpi.
                    }
                    else if (asgnSelf.Status == "P" || asgnSelf.Status == "T" || asgnSelf.Status == "F" || asgnSelf.Status == "B" || asgnSelf.Status == "C")
                    {
                        return 100;//Closed or has all info for kpi.
                    }
                }

            }

            return 0;//Not started
        }

        /// <summary>
        /// Picks the launch text by priority: the SYS_OverwriteLaunchPlayerText extended property
        /// first, then the pedagogy modality text, then the member's assignment status, then
        /// tLaunch.
        /// </summary>
        public static string GetLaunchText(int ideaId)
        {
            EntityIdea idea = ServicesIdea.Get(ideaId);

            EntityIdeaAsgn asgnSelf = IdeaAsgn.Get(Common.CurrentPMember?.PMemberId ?? 0, ideaId, 0);
            // Any non-blank override wins, even though the idea and assignment were already
            // loaded. It is read through GetExtProp, so a changed override can take up to its 5
            // expiry to show.
            string value = ServicesIdea.GetExtProp("SYS_OverwriteLaunchPlayerText", ideaId);
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            // A pedagogy-type modality outranks assignment status, so such a resource shows
            // tConsult even for a member who is in progress.
            if (idea != null && idea.Modality != null && idea.Modality.Type == SystemTagType.PedagogyType)
            {
                return Common.GetLocString("tConsult");
            }

            if (asgnSelf != null)
            {
                if (asgnSelf.Status == "I")
                {
                    return Common.GetLocString("tSPOC_Continue");
                }
                else if (asgnSelf.Status == "B")
                {
                    return Common.GetLocString("tNavigate");
                }
                else if (asgnSelf.Status == "P" || asgnSelf.Status == "F")
                {
                    return Common.GetLocString("tScorm_P_F");
                }
                else if (asgnSelf.Status == "C" || asgnSelf.Status == "T")
                {
                    return Common.GetLocString("tScorm_C");
                }
            }

            return Common.GetLocString("tLaunch");
        }
        /// <summary>
        /// A second name for the list form of MapDelegates, with identical behaviour.
        /// </summary>
        public static List<EntityIdea> MapIdeaDeletages(List<EntityIdea> IdeasList)
        {
            return MapDelegates(IdeasList);
        }




        public static bool IsMarked(int pProjectMemberId, int ideaId)
        {
            return Dal.Idea.DalIdea.IsMarked(pProjectMemberId, ideaId);
        }

        /// <summary>
        /// Uses the current member's project member id, or 0 when there is none.
        /// </summary>
        public static bool IsMarked(int ideaId)
        {
            return Dal.Idea.DalIdea.IsMarked(Common.CurrentPMember?.PMemberId ?? 0, ideaId);
        }

        public static bool IsNotificationOn(int pProjectMemberId, int ideaId)
        {
            return Dal.Idea.DalIdea.IsNotificationOn(pProjectMemberId, ideaId);
        }

        public static bool Mark(int pProjectMemberId, int ideaId)
        {
            return Dal.Idea.DalIdea.Mark(pProjectMemberId, ideaId);
        }

        public static bool MemberCanVote(int pProjectMemberId, int ideaId)
        {
            return Dal.Idea.DalIdea.MemberCanVote(pProjectMemberId, ideaId);
        }

        public static int GetMemberVote(int pProjectMemberId, int ideaId)
        {
            return Dal.Idea.DalIdea.GetMemberVote(pProjectMemberId, ideaId);
        }

        public static int GetMyVote(int ideaId)
        {
            // Reads the vote of the current member; with none, the lookup runs with project member id 0.
            return Dal.Idea.DalIdea.GetMemberVote(Common.CurrentPMember?.PMemberId ?? 0, ideaId);
        }

        /// <summary>
        /// Add a vote for an idea. If the member already voted will update its vote.
        /// </summary>
        /// <param name="pProjectMemberId"></param>
        /// <param name="pVote"></param>
        /// <param name="ideaId"></param>
        /// <returns></returns>
        public static int AddVote(int pProjectMemberId, int pVote, int ideaId)
        {
            return Dal.Idea.DalIdea.AddVote(pProjectMemberId, pVote, ideaId);
        }

        /// <summary>
        /// Each document gets its own delegates through ServicesDocument.MapDelegates. pRowCount is
        /// forwarded unchanged, and 0 is the default.
        /// </summary>
        public static List<EntityDocument> GetDocuments(int ideaId, int pRowCount = 0)
        {
            using (DataSet ds = Dal.Idea.DalIdea.GetDocuments(pRowCount, ideaId))
            {
                Mapper<EntityDocument> eiMapper = new Mapper<EntityDocument>();
                return ServicesDocument.MapDelegates(eiMapper.MapList(ds));
            }
        }

        public static List<EntityDocument> GetDocumentsWithShare(int ideaId, int pRowCount = 0)
        {
            using (DataSet ds = Dal.Idea.DalIdea.GetDocuments(pRowCount, ideaId))
            {
                Mapper<EntityDocument> eiMapper = new Mapper<EntityDocument>();
                List<EntityDocument> docs = ServicesDocument.MapDelegates(eiMapper.MapList(ds));
                // Starts from the idea's own documents. For an idea in a Session project with a
                // positive ParentIdeaId, the parent's documents are appended after them, without
                // removing duplicates. For example, a session with 2 documents whose parent has 3
                // returns 5, its own first.
                EntityIdea res = ServicesIdea.Get(ideaId);
                if ((res != null) && (res.ProjectKind == ProjectKind.Session))
                {
                    // Session editor, add resource infos and resource document
                    if (res.ParentIdeaId != null && res.ParentIdeaId > 0)
                    {
                        docs.AddRange(GetDocuments((int)res.ParentIdeaId));
                    }
                }
                return docs;
            }
        }

        public static DataSet GetParticipants(int ideaId)
        {
            return Dal.Idea.DalIdea.GetParticipants(ideaId);
        }

        public static IEnumerable<Entities.EntityIdea> GetAllByCategoryId(int categoryId, int projectMemberId)
        {
            DataSet dsResults = Dal.Idea.DalIdea.GetAllByCategoryId(categoryId, projectMemberId);
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            return MapDelegates(eiMapper.MapList(dsResults));
        }

        /// <summary>
        /// Counts the rows of table 0. This three-argument DAL call also receives lng, which
        /// GetAllByCategoryId does not pass.
        /// </summary>
        public static int CountByCategoryId(int categoryId, int projectMemberId, string lng)
        {
            return Dal.Idea.DalIdea.GetAllByCategoryId(categoryId , projectMemberId , lng).Tables[0].AsEnumerable().Count();
        }

        /// <summary>
        /// Builds the text indexed for search: the title, the labels of tags, system tags and
        /// categories with their translations, the external id, extended properties, the content as
        /// plain text, the first modality's generated HTML and every comment. The whole string is
        /// then HTML-decoded and diacritics are stripped.
        /// </summary>
        public static string GetLuceneFlatValue(int ideaId)
        {
            EntityIdea res = ServicesIdea.Get(ideaId);
            // Each configured language node must carry a culture attribute. It is read once per
            // tag, system tag and category.
            XmlNodeList translations = CfgUtils.GetLanguages();
            List<EntityTag> tags = ServicesIdea.GetTags(ideaId);
            string tagTransString = "";
            // Each tag adds its label plus one translated label per language. For example, 2 tags
            // and 3 languages append 2 x (1 + 3) = 8 pieces, each preceded by a space.
            foreach (EntityTag tag in tags)
            {
                tagTransString += " " + tag.Label;
                foreach (XmlNode xnode in translations)
                {
                    string culture = xnode.Attributes["culture"].Value;
                    tagTransString += " " + ServicesTag.GetTranslatedLabel(culture, tag.TagId);
                }
            }

            List<EntitySysTag> sysTags = ServicesIdea.GetSystemTags(ideaId);
            string sysTagTransString = "";
            foreach (EntitySysTag sysTag in sysTags)
            {
                sysTagTransString += " " + sysTag.Label;
                foreach (XmlNode xnode in translations)
                {
                    string culture = xnode.Attributes["culture"].Value;
                    sysTagTransString += " " + ServicesTag.GetTranslatedLabel(culture, sysTag.TagId);
                }
            }

            List<EntityTag> categories = ServicesIdea.GetCategories(ideaId);
            string categoryTransString = "";
            foreach (EntityTag cat in categories)
            {
                categoryTransString += " " + cat.Label;
                foreach (XmlNode xnode in translations)
                {
                    string culture = xnode.Attributes["culture"].Value;
                    categoryTransString += " " + ServicesTag.GetTranslatedLabel(culture, cat.TagId);
                }
            }

            // Get custom extended properties and add value to the corresponding idea
            ServicesProject.GetExtPropDef(res.ProjectId);
            string extProps = "";
            // Keys listed in res.IdeaExpPropList are read through the cached GetExtProp. The fixed
            // keys below are added whether or not they appear in that list, so a key can
            // contribute twice.
            foreach (EntityIdeaExtProp prop in res.IdeaExpPropList)
            {
                extProps += " " + ServicesIdea.GetExtProp(prop.Key, ideaId);
            }

            extProps += " " + ServicesIdea.GetExtProp("SYS_Objectives", ideaId);
            extProps += " " + ServicesIdea.GetExtProp("SYS_Module_Objective", ideaId);
            extProps += " " + ServicesIdea.GetExtProp("SYS_Module_Inter_Obj", ideaId);
            extProps += " " + ServicesIdea.GetExtProp("SYS_Module_Targets", ideaId);
            extProps += " " + ServicesIdea.GetExtProp("SYS_Module_Summary", ideaId);
            extProps += " " + ServicesIdea.GetExtProp("Prerequisites", ideaId);
            extProps += " " + ServicesIdea.GetExtProp("SYS_Module_Title", ideaId);
            extProps += " " + ServicesIdea.GetExtProp("SYS_Module_Description", ideaId);

            extProps += " " + ServicesIdea.GetExtProp("SYS_ShortDescription", ideaId);
            extProps += " " + ServicesIdea.GetExtProp("SYS_TargetAudience", ideaId);
            extProps += " " + ServicesIdea.GetExtProp("SYS_LearningObjective", ideaId);
            extProps += " " + ServicesIdea.GetExtProp("SYS_ExternalLink_Text", ideaId);



            // Title and ExtId go in as they are, while the content goes through Utils.htm2txt. The
            // HtmlDecode further down applies to the whole string, tags and extended properties
            // included.
            string myData = res.Title + " "
                            + tagTransString + " "
                            + sysTagTransString + " "
                            + categoryTransString + " "
                            + res.ExtId + " "
                            + extProps + " "
                            + Utils.htm2txt(res.Content);

            List<EntityIdeaModality> modalities = ServicesModality.IdeaModalityGetAll(ideaId, true);
            if (modalities != null && modalities.Any())
            {
                // Only the first modality returned is used. Its text is appended with no leading
                // space, directly after the content.
                myData += Utils.htm2txt(modalities.First().GeneratedHtml);
            }

            // Uses GetComments with its defaults: ascending order and row count 0.
            List<EntityComment> comments = ServicesIdea.GetComments(ideaId);
            foreach (EntityComment cmnt in comments)
            {
                myData += " " + Utils.htm2txt(cmnt.Content);
            }
            myData = HttpUtility.HtmlDecode(myData);
            // The value returned here is the final indexed text, with removeDiacritics called with
            // true as its second argument.
            return Utils.removeDiacritics(myData, true);
        }

        public static void SetCacheResourcesProjectMember(int projectMemberId)
        {
            Dal.Idea.DalIdea.SetCacheResourcesProjectMember(projectMemberId);
        }

        /// <summary>
        /// Get all format from resource
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public static List<string> GetFormatFromResource(int resourceId)
        {
            // Returns null rather than an empty list when the DAL gives no DataSet or no first
            // table. Otherwise it returns one entry per row from the format column, where a DBNull
            // cell becomes null.
            var ds = Dal.Idea.DalIdea.GetFormatFromResource(resourceId);
            if (ds == null)
                return null;
            var tbl = ds.Tables[0];
            if (tbl == null)
                return null;
            var enmRow = tbl.AsEnumerable();
            if (enmRow == null)
                return null;

            return enmRow.Select(x => x.Field<string>("format")).ToList();
        }

        /// <summary>
        /// Reindexing runs only when CfgVar.LuceneResourceEnabled is set. It loads the idea through
        /// the cached Get, which Save has just cleared, and points the indexer at its project's
        /// LuceneIndexPath.
        /// </summary>
        public static void UpdateLucene(int ideaId)
        {
            if (CfgVar.LuceneResourceEnabled)
            {
                EntityIdea idea = ServicesIdea.Get(ideaId);
                ServicesLuceneIndexer indexer = new ServicesLuceneIndexer();
                EntityProject lm = ServicesProject.Get(idea.ProjectId);
                indexer.FilePath = lm.LuceneIndexPath;
                // Any exception from the indexer is swallowed, so Save and the tag and category
                // changes still complete when the index cannot be updated. Failures in the idea or
                // project lookup above still propagate.
                try
                {
                    ServicesLuceneIndexer.UpdateIdea(ideaId, indexer.FilePath);
                }
                catch (System.Exception)
                {
                   
                }
                
            }
        }

        public static bool Notify(int pProjectMemberId, int ideaId)
        {
            return Dal.Idea.DalIdea.Notify(pProjectMemberId, ideaId);
        }

        /// <summary>
        /// When notifications are already on, || short-circuits, the DAL Notify is not called, and
        /// the result is true.
        /// </summary>
        public static bool Notify(int pProjectMemberId, bool bForced, int ideaId)
        {
            // bForced not used anymore
            return IsNotificationOn(pProjectMemberId, ideaId) || Notify(pProjectMemberId, ideaId);
        }

        /// <summary>
        /// Writes three resized copies of the image at path into the project's thumbnail folder and
        /// returns their shared file name without a prefix. GetIllustration later looks for prefix
        /// plus Illustration in the same folder.
        /// </summary>
        public static string SaveIllustration(string path, int ideaId, int projectId)
        {
            // The folder is THUMBNAIL_STORAGE_PATH + tipi_{projectId} plus a backslash, the same
            // layout GetIllustration checks. CreateFolder runs first so the copies below have a
            // target.
            string thumbNailPath = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId.ToString() + "\\";
            galrovex.Utils.CreateFolder(thumbNailPath);

            string fileExt = System.IO.Path.GetExtension(path);
            // The name joins the idea id, an MD5 of the source path plus a salt from GetSalt(8),
            // and the source file's extension. For example, idea 42 and a.png give 42, then the
            // hash, then .png, so repeated uploads get distinct names.
            string newFileName = ideaId.ToString() + galrovex.Utils.GetMD5(path + galrovex.Utils.GetSalt(8)) + fileExt;

            // The three targets share one name and differ only by the T1_, T2_ and PR_ prefixes.
            string path1 = thumbNailPath + "T1_" + newFileName;
            string path2 = thumbNailPath + "T2_" + newFileName;
            string path3 = thumbNailPath + "PR_" + newFileName;

            // Resize image with T1 size
            if (System.IO.File.Exists(path1))
                System.IO.File.Delete(path1);
            System.IO.File.Copy(path, path1);
            // A failed T1 or T2 resize is ignored, which leaves an unresized copy of the source in
            // place.
            try
            {
                galrovex.Utils.PrepareImage(path1, path1, CfgVar.IDEA_ILLUSTRATION_T1_WIDTH, CfgVar.IDEA_ILLUSTRATION_T1_HEIGHT);
            }
            catch (Exception) { }

            // Resize image with T2 size
            if (System.IO.File.Exists(path2))
                System.IO.File.Delete(path2);
            System.IO.File.Copy(path, path2);
            try
            {
                galrovex.Utils.PrepareImage(path2, path2, CfgVar.IDEA_ILLUSTRATION_T2_WIDTH, CfgVar.IDEA_ILLUSTRATION_T2_HEIGHT);
            }
            catch (Exception) { }


            // Resize image for VirtualCampus Preview
            if (File.Exists(path3))
                File.Delete(path3);
            File.Copy(path, path3);
            // The preview resize has no try/catch, so a failure here reaches the caller after the
            // T1 and T2 copies were already written.
            galrovex.Utils.ResizeImage(path3, path3, CfgVar.PREVIEW_MAX_WIDTH, CfgVar.PREVIEW_MAX_HEIGHT);

            return newFileName;
        }

        /// <summary>
        /// Loads the idea through the cached Get and passes it to the entity overload, which does
        /// the path resolution.
        /// </summary>
        public static string GetIllustration(string prefix, int projectId, int ideaId)
        {
            EntityIdea idea = ServicesIdea.Get(ideaId);
            return ServicesIdea.GetIllustration(prefix, projectId, idea);
        }

        /// <summary>
        /// Get idea illustration
        /// </summary>
        /// <param name="pPrefix"></param>
        /// <returns></returns>
        public static string GetIllustration(string pPrefix, int projectId, EntityIdea idea)
        {

            // The fallback URL, used at the end and on any exception. For example, prefix T1_
            // gives /images/thumbnails/T1_default.jpg plus the version query.
            string defaultPath = "/images/thumbnails/" + pPrefix + "default.jpg";

            //if Idea is a SPOC -> Override the default illustration 
            EntitySpoc spoc = ServicesSpoc.Get(idea.IdeaId);
            // A SPOC with a positive DesignerListId takes its illustration from ServicesSpoc,
            // ahead of every other source. This check sits outside the try, so its failures
            // propagate.
            if (spoc != null && spoc.DesignerListId > 0)
            {
                return ServicesSpoc.GetIllustration(pPrefix, ServicesSpoc.Get(idea.IdeaId));
            }

            try
            {
                // For example, prefix T1_, project 5 and Illustration 42abc.png check
                // THUMBNAIL_STORAGE_PATH + tipi_5\T1_42abc.png. If that file exists, the result is
                // /thumbnails/tipi_5/T1_42abc.png?v= followed by Common.Version.
                string projectIllustrationFolder = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId.ToString() + "\\";
                string fileNameToPathCheck = pPrefix + idea?.Illustration;

                // Returns local URL if en illustration is configured and it exits in filesystem
                if (File.Exists(projectIllustrationFolder + fileNameToPathCheck) && !string.IsNullOrWhiteSpace(idea?.Illustration))
                {
                    return "/thumbnails/tipi_" + projectId.ToString() + "/" + fileNameToPathCheck + "?v=" + Common.Version;
                }

                if (!string.IsNullOrWhiteSpace(idea?.Illustration))
                {
                    // For a local request, a non-http illustration becomes an absolute URL on the
                    // current project's Url, even though the file check above failed.
                    if (HttpContext.Current != null && HttpContext.Current.Request != null
                        && HttpContext.Current.Request.IsLocal && !fileNameToPathCheck.Contains("http"))
                    {
                        return Common.CurrentProject.Url + "//thumbnails/tipi_" + projectId.ToString() + "/" + fileNameToPathCheck + "?v=" + Common.Version;
                    }


                    // Illustrations containing /media/ are returned as stored only when the file
                    // exists under MEDIA_STORAGE_PATH with the /media segment removed.
                    if (!string.IsNullOrEmpty(idea?.Illustration) && idea.Illustration.ToLower().Contains("/media/"))
                    {
                        if (File.Exists(CfgVar.MEDIA_STORAGE_PATH + idea?.Illustration.Replace("/media", "")))
                        {
                            return idea?.Illustration.Trim() + "?v=" + Common.Version;
                        }
                    }

                    // Absolute http or https addresses are returned trimmed, with the version
                    // query added, without any file check.
                    if (fileNameToPathCheck.Contains("http://") || fileNameToPathCheck.Contains("https://"))
                    {
                        return idea.Illustration.Trim() + "?v=" + Common.Version;
                    }
                }

                // Any remaining non-empty illustration is checked under MEDIA_STORAGE_PATH, and a
                // hit is served as /media/ followed by the stored value.
                if (!string.IsNullOrEmpty(idea?.Illustration))
                {
                    if (File.Exists(CfgVar.MEDIA_STORAGE_PATH + idea?.Illustration.Replace("/media", "")))
                    {
                        return "/media/" + idea?.Illustration + "?v=" + Common.Version;
                    }
                }

                // Check if the image is a part of resource idea modality parents
                if (CfgVar.DISPLAY_ON_RESOURCE_MODALITY_IMAGE_BEFORE_THEME_IMAGE && idea.Modality != null)
                {
                    // With DISPLAY_ON_RESOURCE_MODALITY_IMAGE_BEFORE_THEME_IMAGE set, the modality
                    // tag's thumbnail is tried before categories. Otherwise the same test runs
                    // after them, near the end.
                    EntityTag modalityEntity = ServicesTag.Get(idea.Modality.TagId);
                    if (!string.IsNullOrWhiteSpace(modalityEntity.ThumbnailUrl))
                    {
                        return modalityEntity.ThumbnailUrl;
                    }
                }

                // Category images come from the default category and its ancestors, using the same
                // prefixed-file check in the project folder. A catId of 0 or less skips this step.
                int catId = GetDefaultCategory(idea.IdeaId);
                if (catId > 0)
                {
                    // Check if category has a illustration
                    EntityCategory ctg = ServicesCategory.Get(catId, "");
                    // ctg may be null when ServicesCategory.Get finds nothing. The
                    // null-conditional checks then skip the category steps.
                    if (!string.IsNullOrEmpty(ctg?.Illustration))
                    {
                        fileNameToPathCheck = pPrefix + ctg?.Illustration;
                        if (File.Exists(projectIllustrationFolder + fileNameToPathCheck))
                        {
                            return "/thumbnails/tipi_" + projectId.ToString() + "/" + fileNameToPathCheck + "?v=" + Common.Version;
                        }



                        // Verify first parent to speedup check before loop
                        if (ctg?.ParentCategoryId > 0)
                        {
                            // The first parent is checked outside the loop, and the loop continues
                            // from that parent. For a category C with parent P and grandparent G,
                            // it checks C, then P, then up to 10 further ancestors starting with
                            // G.
                            ctg = ServicesCategory.Get(ctg.ParentCategoryId, "");
                            fileNameToPathCheck = pPrefix + ctg?.Illustration;
                            if (File.Exists(projectIllustrationFolder + fileNameToPathCheck))
                            {
                                return "/thumbnails/tipi_" + projectId.ToString() + "/" + fileNameToPathCheck + "?v=" + Common.Version;
                            }
                        }

                        // Check recursively into the category parents until it found one or no parents are found
                        // max 10 loops
                        for (int i = 0; (ctg != null) && (ctg.ParentCategoryId > 0) && i < 10; i++)
                        {
                            ctg = ServicesCategory.Get(ctg.ParentCategoryId, "");
                            fileNameToPathCheck = pPrefix + ctg?.Illustration;

                            if (File.Exists(projectIllustrationFolder + fileNameToPathCheck) == true)
                            {
                                return "/thumbnails/tipi_" + projectId.ToString() + "/" + fileNameToPathCheck + "?v=" + Common.Version;
                            }
                        }
                    }
                }

                // If modality available : Take it as a ressource modality
                if (idea.Modality != null)
                {
                    EntityTag modalityEntity = ServicesTag.Get(idea.Modality.TagId);
                    if (!string.IsNullOrWhiteSpace(modalityEntity.ThumbnailUrl))
                    {
                        return modalityEntity.ThumbnailUrl;
                    }
                }


                // No source matched, so the default image is returned with the version query.
                return defaultPath + "?v=" + Common.Version;
            }
            catch (Exception)
            {
                // Any exception inside the try, from a file check or a lookup, yields the default
                // image instead of an error.
                return defaultPath + "?v=" + Common.Version;
            }
        }

        /// <summary>
        /// Cached for 5 per idea and key under CachedIdeaExtProp_{ideaId}_{key}. SetExtProp builds
        /// the same key to remove it.
        /// </summary>
        public static string GetExtProp(string pKey, int ideaId)
        {
            return galrovex.CacheManager<string>.Get(
                string.Format("CachedIdeaExtProp_{0}_{1}", ideaId, pKey),
                () => Dal.Idea.DalIdea.GetExtProp(pKey, ideaId), 5, false);
        }

        private static int GetDocumentCount(int ideaId)
        {
            return Dal.Idea.DalIdea.GetDocumentCount(ideaId);
        }

        public static List<EntityIdeaExtProp> GetExtProps(int ideaId)
        {
            using (DataSet ds = Dal.Idea.DalIdea.GetExtProps(ideaId))
            {
                Mapper<EntityIdeaExtProp> eiMapper = new Mapper<EntityIdeaExtProp>();
                return eiMapper.MapList(ds);
            }
        }

        public static void SetExtProp(string pKey, string pValue, int ideaId)
        {
            // The entry is removed before the write, so the next GetExtProp goes back to the
            // database. The key puts ideaId before pKey, matching GetExtProp's format.
            CacheManager<string>.Remove($"CachedIdeaExtProp_{ideaId}_{pKey}");
            Dal.Idea.DalIdea.SetExtProp(pKey, pValue, ideaId);
        }


        public static void DropExtProp(string pKey, int ideaId)
        {
            // No cache key is removed here, so GetExtProp can keep returning the dropped value
            // until its 5 expiry passes.
            Dal.Idea.DalIdea.DropExtProp(pKey, ideaId);
        }

        public static DataSet GetSpecialIssueContent(int pPMId, int ideaId)
        {
            return Dal.Idea.DalIdea.GetSpecialIssueContent(pPMId, ideaId);
        }

        public static DataSet GetVotes(int ideaId)
        {
            return Dal.Idea.DalIdea.GetVotes(ideaId);
        }

        public static List<EntityMessage> GetLinkedEvents(int pPMId, bool pUpcomingOnly, int ideaId)
        {
            DataSet ds = Dal.Idea.DalIdea.GetLinkedEvents(pPMId, pUpcomingOnly, ideaId);
            Mapper<EntityMessage> eiMapper = new Mapper<EntityMessage>();
            return eiMapper.MapList(ds);
        }

        public static List<EntityMessage> GetLinkedEvents(int pPMId, int ideaId)
        {
            return GetLinkedEvents(pPMId, false, ideaId);
        }

        /// <summary>
        /// MapDelegates assigns this method to GetSessions. upcomingOnly defaults to false and is
        /// forwarded to the DAL.
        /// </summary>
        public static List<EntityMessage> GetEvents(int ideaId, bool upcomingOnly = false)
        {
            DataSet ds = Dal.Idea.DalIdea.GetEvents(ideaId, upcomingOnly);
            Mapper<EntityMessage> eiMapper = new Mapper<EntityMessage>();
            return eiMapper.MapList(ds);
        }

        public static List<EntityMessage> GetSessionsByPlace(int ideaId, int placeId, bool upcomingOnly = false)
        {
            DataSet ds = Dal.Idea.DalIdea.GetSessionsByPlace(ideaId, placeId, upcomingOnly);
            Mapper<EntityMessage> eiMapper = new Mapper<EntityMessage>();
            return eiMapper.MapList(ds);
        }

        /// <summary>
        /// A blank lng falls back to the current culture, so it then matches the one-argument
        /// overload. Neither overload is cached.
        /// </summary>
        public static List<EntityCompetency> GetCompetencies(int ideaId, string lng)
        {
            if (string.IsNullOrWhiteSpace(lng))
            {
                lng = Common.CurrentCulture;
            }
            Mapper<EntityCompetency> eiMapper = new Mapper<EntityCompetency>();
            DataSet ds = Dal.Competencies.DalCompetencies.GetCompetenciesByIdea(ideaId, lng);
            return eiMapper.MapList(ds);
        }


        public static List<EntityCompetency> GetCompetencies(int ideaId)
        {
            Mapper<EntityCompetency> eiMapper = new Mapper<EntityCompetency>();
            DataSet ds = Dal.Competencies.DalCompetencies.GetCompetenciesByIdea(ideaId, Common.CurrentCulture);
            return eiMapper.MapList(ds);
        }

        /// <summary>
        /// Get the history of the idea
        /// </summary>
        /// <param name="ideaId"></param>
        /// <returns></returns>
        public static DataSet GetHistory(int ideaId)
        {
            return Dal.Idea.DalIdea.GetHistory(ideaId);
        }

        /// <summary>
        /// Get the master ideas
        /// </summary>
        /// <param name="ideaId"></param>
        /// <returns></returns>
        public static DataSet GetSlaveDup(int ideaId)
        {
            return Dal.Idea.DalIdea.GetSlaveDup(ideaId);
        }

        /// <summary>
        /// Increment the view count of an idea
        /// </summary>
        /// <param name="pPmId"></param>
        /// <param name="ideaId"></param>
        /// <returns></returns>
        public static int IncrementViewCount(int pPmId, int ideaId)
        {
            return Dal.Idea.DalIdea.IncrementViewCount(pPmId, ideaId);
        }

        public static List<EntityComment> GetComments(int ideaId, string pSortOrder = "ASC", int pRowCount = 0)
        {
            DataSet ds = Dal.Idea.DalIdea.GetComments(pSortOrder, pRowCount, ideaId);
            Mapper<EntityComment> eiMapper = new Mapper<EntityComment>();
            return eiMapper.MapList(ds);
        }

        /// <summary>
        /// Loads the comments newest first (DESC, no row limit), then reloads each one through
        /// ServicesComment.Get in that order. That costs one extra lookup per comment.
        /// </summary>
        public static List<EntityComment> GetCommentsDescendant(int ideaId)
        {
            DataSet ds = Dal.Idea.DalIdea.GetComments("DESC", 0, ideaId);
            Mapper<EntityComment> eiMapper = new Mapper<EntityComment>();
            List<EntityComment> comments = eiMapper.MapList(ds);
            List<EntityComment> results = new List<EntityComment>();
            comments.ForEach(x => results.Add(ServicesComment.Get(x.CommentId)));
            return results;
        }

        public static List<EntityComment> GetParentComments(string pSortOrder, int pRowCount, int ideaId)
        {
            Mapper<EntityComment> eiMapper = new Mapper<EntityComment>();
            DataSet ds = Dal.Idea.DalIdea.GetParentComments(pSortOrder, pRowCount, ideaId);
            return eiMapper.MapList(ds);
        }

        public static void AddLike(int pMemberID, int ideaId)
        {
            Dal.Idea.DalIdea.AddLike(pMemberID, ideaId);
        }

        public static void DeleteLike(int pMemberID, int ideaId)
        {
            Dal.Idea.DalIdea.DeleteLike(pMemberID, ideaId);
        }

        /// <summary>
        /// Test if memberId is already liked the IdeaId
        /// </summary>
        /// <param name="memberId"></param>
        /// <param name="ideaId"></param>
        /// <returns></returns>
        public static bool IsLiked(int memberId, int ideaId)
        {
            // Returns true exactly when Utils.IsDataSetValid accepts the DAL result. The result is
            // disposed after the check.
            bool ret = false;
            using (var dsResult = Dal.Idea.DalIdea.IsLiked(memberId, ideaId))
            {
                if (Utils.IsDataSetValid(dsResult))
                {
                    ret = true;
                }
            }
            return ret;
        }

        public static bool IsLiked(int resourceId)
        {
            // Passes the current member's MemberId, not the PMemberId the other current-member
            // helpers here use, and 0 when there is no current member.
            return IsLiked(Common.CurrentPMember?.MemberId ?? 0, resourceId);
        }

        /// <summary>
        /// Get the number of likes of the idea
        /// </summary>
        /// <param name="ideaId"></param>
        /// <returns></returns>
        public static int GetLikes(int ideaId)
        {
            int ret = 0;
            DataSet ds = Dal.Idea.DalIdea.GetLikes(ideaId);
            if (Utils.IsDataSetValid(ds))
            {
                // The count is the number of rows the DAL returned, or 0 when the DataSet is not
                // valid.
                ret = ds.Tables[0].Rows.Count;
            }
            return ret;
        }

        public static int GetCountLikes(int ideaId)
        {
            int ret = 0;
            // The DAL also receives CfgVar.NB_COEFF_MULTIPLICATOR_RATING. The count is the first
            // cell of the first row, and an unparsable cell leaves 0 because TryParse writes 0 on
            // failure.
            DataSet ds = Dal.Idea.DalIdea.GetCountLikes(ideaId, CfgVar.NB_COEFF_MULTIPLICATOR_RATING);
            if (Utils.IsDataSetValid(ds))
            {
                int.TryParse(ds.Tables[0].Rows[0][0]?.ToString(), out ret);
            }
            return ret;
        }

        public static DataSet GetRelatedIdeasForGift(int pPMId, string pLng, bool pAllowNullLng, int pRowCount, int ideaId)
        {
            return Dal.Idea.DalIdea.GetRelatedIdeasForGift(pPMId, pLng, pAllowNullLng, pRowCount, ideaId);
        }

        public static int AddComment(int ideaId, int authorId, string content)
        {
            return ServicesComment.Create(ideaId, authorId, content, 0);
        }

        /// <summary>
        /// Return all the values that are possible has values for the key for project members in the same project as current pmember
        /// </summary>
        public static List<string> GetDynamicExtPropValues(string key)
        {
            // Needs a current member: CurrentPMember is dereferenced without a null check, so a
            // call without one throws NullReferenceException.
            DataSet ds = Dal.Idea.DalIdea.GetDynamicExtPropValues(key, Common.CurrentProjectId, Common.CurrentPMember.PMemberId);
            List<string> values = new List<string>();
            if (Utils.IsDataSetValid(ds))
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // A DBNull ep_value becomes an empty string through ToString, so the list can
                    // contain empty entries.
                    values.Add(dr["ep_value"].ToString());
                }
            }
            return values;
        }

        /// <summary>
        /// Compares against Common.CurrentProjectId; a null idea throws.
        /// </summary>
        public static bool IsSameProjectId(Entities.EntityIdea idea)
        {
            return idea.ProjectId == Common.CurrentProjectId;
        }

        /// <summary>
        /// Return all resources of the current project having an extP for the given pmemberId
        /// </summary>        
        public static List<Entities.EntityIdea> GetByExtProp(string extPropKey, int pmemberId)
        {
            DataSet ds = Dal.Idea.DalIdea.GetByExtProp(extPropKey, pmemberId);
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            return MapDelegates(eiMapper.MapList(ds));
        }

        public static List<EntityOrganization> GetOrganizations(int ideaId, string lng)
        {
            if (string.IsNullOrWhiteSpace(lng))
            {
                lng = Common.CurrentCulture;
            }

            Mapper<EntityOrganization> eiMapper = new Mapper<EntityOrganization>();
            DataSet ds = Dal.Idea.DalIdea.GetOrganizations(ideaId, lng);
            return eiMapper.MapList(ds);
        }

        public static List<EntityOrganization> GetOrganizations(int ideaId)
        {
            Mapper<EntityOrganization> eiMapper = new Mapper<EntityOrganization>();
            DataSet ds = Dal.Idea.DalIdea.GetOrganizations(ideaId, Common.CurrentCulture);
            return eiMapper.MapList(ds);
        }

        /// <summary>
        /// deleteOrganizations defaults to true and is forwarded with the id list exactly as given.
        /// </summary>
        public static void AddOrganizations(List<int> organizationsId, int ideaId, bool deleteOrganizations = true)
        {
            Dal.Idea.DalIdea.AddOrganizations(organizationsId, ideaId, deleteOrganizations);
        }

        public static bool DeleteOrganizations(int ideaId)
        {
            return Dal.Idea.DalIdea.DeleteOrganizations(ideaId);
        }

        /// <summary>
        ///  Get all resource by theme (all users)
        /// </summary>
        /// <param name="themeId"></param>
        /// <returns></returns>
        public static List<EntityIdea> GetAllByThemeId(int themeId)
        {
            // Returned without MapDelegates, so these entities have no delegates attached.
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();
            DataSet ds = Dal.Idea.DalIdea.GetAllByThemeId(themeId);
            return eiMapper.MapList(ds);
        }
        
        /// <summary>
        /// Returns if resource is Studio form modality or STT
        /// </summary>
        /// <returns></returns>
        public static bool IsResourceFromStudio(int resourceId)
        {
            try
            {
                // True when the resource has any higher-version modality or any linked idea. ||
                // short-circuits, so the second lookup runs only when the first is empty. Any
                // exception from either lookup becomes false.
                return ServicesModality.IdeaModalityGetAllHigherVersion(resourceId).Any() || ServicesIdeaLinkedIdea.GetByMainIdeaId(resourceId, 0).Any();
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Get extended properties for idea for all translation
        /// </summary>
        /// <param name="ideaId"></param>
        /// <param name="projectId"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetExtendedPropertieValueTranslated(int ideaId, int projectId, string key, string culture)
        {
            return Dal.Idea.DalIdea.GetExtendedPropertieValueTranslated(ideaId, projectId, key, culture);
        }

        /// <summary>
        /// Count views of idea by month
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, int> IdeaCountViewByMonth(int ideaId, int projectId)
        {
            return Dal.Idea.DalIdea.IdeaCountViewByMonth(ideaId, projectId);
        }

        /// <summary>
        /// Count visitors of idea by month
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, int> IdeaCountVisitorByMonth(int ideaId, int projectId)
        {
            return Dal.Idea.DalIdea.IdeaCountVisitorByMonth(ideaId, projectId);
        }


        public static int IdeaCountVisitor(int ideaId, int projectId)
        {
            return Dal.Idea.DalIdea.IdeaCountVisitor(ideaId, projectId);
        }

        /// <summary>
        /// Get most recently viewed resource for Member
        /// </summary>
        /// <param name="ProjectId"></param>
        /// <param name="MemberId"></param>
        /// <returns></returns>
        public static string GetLastViewedIdeaByMember(int ProjectId, int MemberId)
        {
            return Dal.Idea.DalIdea.GetLastViewedIdeaByMember(ProjectId, MemberId);
        }

        /// <summary>
        /// Get all the the resources of a project that have a registration event in the future, limited to rowcount parameter
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="rowCount"></param>
        /// <returns></returns>
        public static List<EntityIdea> GetComingResourceEvents(int projectId, int rowCount)
        {
            Mapper<EntityIdea> eiMapper = new Mapper<EntityIdea>();            
            // Distinct keeps first-occurrence order, and Take then limits the count. For example,
            // ids 3, 3, 7, 9 with rowCount 2 give 3 and 7. A rowCount of zero or less gives an
            // empty list.
            var ideaIds =  Dal.Idea.DalIdea.GetComingResourceEvents(projectId).Tables[0].AsEnumerable().Select(row => row.Field<int>("idea_id")).Distinct().Take(rowCount);
            List<EntityIdea> ideas = new List<EntityIdea>();

            foreach (int id in ideaIds)
            {
                // Each idea goes through the cached Get, one lookup per id, so each entity carries
                // delegates.
                ideas.Add(ServicesIdea.Get(id));
            }
            return ideas;
        }

        /// <summary>
        /// Get the last score of a member on a resource
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public static int? GetMemberScore(int resourceId)
        {
            // Returns null when the member has no assignment on the resource. Member id 0 is used
            // when there is no current member.
            var asgn = IdeaAsgn.Get(Common.CurrentPMember?.PMemberId ?? 0, resourceId, 0);
            return asgn?.Score;

        }

        public static int IdeaCountQuizs(int resourceId)
        {
            return Dal.Idea.DalIdea.IdeaCountQuizs(resourceId);
        }
    }
    
}
