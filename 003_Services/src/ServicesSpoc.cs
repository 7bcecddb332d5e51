/*
 * Service layer for SPOC entities, sitting between callers and the Dal.Spoc data classes. Reads
 * come back from the DAL as DataSets and are mapped into entities. Get caches the SPOC DataSet and
 * wires lazy-loading delegates through MapDelegate. CreateFromIdea chains several calls in a fixed
 * order to turn an existing idea into a SPOC with a designer list, an open session and a first
 * section. Illustration lookup and upload share the per-project tipi_{projectId} folder convention
 * and the T1_ file prefix, while most other methods pass straight through to DalSpoc or to the
 * section, session and idea services.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Linq.Expressions;
using Entities;
using System.IO;
using Dal.Spoc;
using Dal;

namespace Services
{
    public static class ServicesSpoc
    {
        /// <summary>
        /// Set the delegates of the idea entities.
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        public static EntitySpoc MapDelegate(EntitySpoc resource)
        {
            // Null passes through unchanged, so callers can chain the result of mapping without a
            // check. Otherwise each delegate property on the entity is bound to a service method,
            // so the entity can fetch its tags, comments, sections, author and other related data
            // through those services; an EntitySpoc built without this method has none of them
            // set.
            if (resource != null)
            {
                resource.GetIllustration = ServicesIdea.GetIllustration;
                resource.GetTranslatedTags = ServicesIdea.GetTranslatedTags;
                resource.GetDocuments = ServicesIdea.GetDocuments;
                resource.GetCountLike = ServicesIdea.GetCountLikes;
                resource.GetExtProps = ServicesIdea.GetExtProps;
                resource.GetDestinations = ServicesIdea.GetDestination;
                resource.GetEvents = ServicesPMember.GetIdeaEvents;
                resource.GetOrganizations = ServicesIdea.GetOrganizations;
                resource.GetThemes = ServicesIdea.GetCategories;
                resource.GetCompetencies = ServicesIdea.GetCompetencies;
                resource.GetKeywords = ServicesIdea.GetTags;
                resource.GetSystemTags = ServicesIdea.GetSystemTags;
                resource.GetBookmarked = ServicesIdea.IsMarked;
                resource.GetAuthor = ServicesPMember.Get;
                resource.GetComments = ServicesIdea.GetCommentsDescendant;
                resource.GetMyRate = ServicesIdea.GetMyVote;
                resource.GetHasUpcomingEvents = ServicesEvent.HasUpcomingIdeaEvents;
                resource.GetProgression = ServicesIdea.GetProgression;
                resource.GetIsFromStudio = ServicesIdea.IsResourceFromStudio;
                resource.GetIsLiked = ServicesIdea.IsLiked;
                resource.GetParentResource = ServicesIdea.Get;
                resource.GetResourceTraining = IdeaAsgn.GetMine;
                resource.GetSections = GetSections;
                resource.GetOrganizationByListId = ServicesOrganisation.GetByListId;
            }
            return resource;
        }

        public static EntitySpoc Get(int spocId)
        {
            // The DataSet is cached per SPOC id under this key and DalSpoc.Load runs only on a
            // cache miss, so writers that change SPOC rows need this same key removed for Get to
            // see the change.
            string key = String.Format("CachedSpocGetInfo_{0}", spocId);
            using (DataSet ds = CacheManager<DataSet>.Get(key, delegate { return DalSpoc.Load(spocId); }))
            {
                Mapper<EntitySpoc> map = new Mapper<EntitySpoc>();
                // MapRow builds the entity from the DataSet, then MapDelegate attaches the service
                // delegates before it is returned.
                return MapDelegate(map.MapRow(ds));
            };
        }

        public static int Update(EntitySpoc spoc)
        {
            // The shared idea fields are saved through ServicesIdea first; only the SPOC-specific
            // columns (goal, student info, stream theme, designer list) are written here, and the
            // returned int is whatever DalSpoc.Update returns.
            ServicesIdea.Save(spoc);
            return Dal.Spoc.DalSpoc.Update(spoc.InfoGoal, spoc.InfoStudent, spoc.StreamThemeId, spoc.DesignerListId, spoc.SpocId);
        }

        public static int GetPercentProgression(int spocId, int nPMId, int nSessionId, int? parentIdeaId, int IdeaId)
        {
            int nResult = 0;
            // Stats are read for the parent idea when one is given, otherwise for IdeaId; the
            // section and bean filters keep their -1 defaults.
            DataSet myData = GetPMStats((parentIdeaId.HasValue) ? parentIdeaId.Value : IdeaId, nPMId, nSessionId);

            if (Utils.IsDataSetValid(myData))
            {
                double count = 0;
                int total = myData.Tables[0].Rows.Count;

                foreach (DataRow rw in myData.Tables[0].Rows)
                {
                    // Status is matched case-insensitively against the name of
                    // ElementStatus.Completed.
                    if (rw["status"].ToString().ToLower() == ElementStatus.Completed.ToString().ToLower())
                    {
                        count++;
                    }
                    // Percentage of completed rows, rounded with Math.Round's default to-even
                    // rule: 3 of 4 gives 75, 2 of 3 gives 66.67 and so 67, 1 of 8 gives 12.5 and
                    // so 12. It is recomputed on each row, so the value after the last row is
                    // returned; with no valid data the result stays 0.
                    nResult = (int)(Math.Round(100 * count / total, 0));
                }
            }

            return nResult;
        }

        public static DataSet GetInstructorDashboard(int sessionId, int? organizationId)
        {
            return DalSpoc.GetInstructorDashboard(sessionId, organizationId);
        }

        /// <summary>
        /// Type SPOC a idea.
        /// </summary>
        /// <param name="spocId"></param>
        /// <returns></returns>
        public static int CreateFromIdea(int spocId)
        {
            // Order matters: the DAL conversion runs first, then the SPOC is reloaded so the later
            // steps work on the converted row.
            DalSpoc.CreateFromIdea(spocId);

            CacheManager<string>.Remove(string.Format("CachedSpocGetInfo_{0}", spocId));
            EntitySpoc spoc = ServicesSpoc.Get(spocId);
            // The designer list id is set on the in-memory entity only; ServicesSpoc.Update
            // further down is what persists it, so it must stay after this call.
            spoc.DesignerListId = ServicesSpoc.AddDesignerList(spoc);
            DateTime dtBegin = DateTime.Today;
            DateTime dtEnd = dtBegin.AddYears(5);
            // Default open session running five years from today, with capacity 0.
            AddSession(dtBegin, dtEnd, "OPEN", 0, spoc);
            AddSection(spocId, "First section");
            ServicesSpoc.Update(spoc);
            // Marks the idea as a SPOC through an extended property once the other steps have run.
            ServicesIdea.SetExtProp("SYS_IsSpoc", "true", spocId);

            // The id passed in is returned unchanged.
            return spocId;
        }

        public static int AddSession(DateTime pStartDate, DateTime pEndDate, string pType, int pCapacity,
            EntitySpoc spoc, bool freeSession = false)
        {
            // Thin wrapper; freeSession defaults to false, and GetDefaultSessionFree is the caller
            // in this class that passes true.
            return ServicesSpocSession.Create(spoc, pStartDate, pEndDate, pType, pCapacity, freeSession);
        }

        public static int AttachToEvent(int sessionId, int spocId, bool freeSession)
        {
            return ServicesSpocSession.AttachToEvent(sessionId, spocId, freeSession);
        }

        public static EntitySpocSection AddSection(int spocId, string title)
        {
            // The author of the new section is Common.CurrentPMember, so this depends on a current
            // member being set.
            var section = ServicesSpocSection.Create(spocId, title, Common.CurrentPMember.PMemberId);

            return section;
        }

        public static int AddDesignerList(EntitySpoc spoc)
        {
            // An existing designer list (id greater than 0) is reused, so calling this twice
            // creates only one list.
            if (spoc != null && spoc.DesignerListId > 0)
            {
                return spoc.DesignerListId;
            }
            // Otherwise a new list named SPOC-{id}-DESIGNER, e.g. SPOC-42-DESIGNER, is created in
            // the SPOC's project and the author is added as its member; the caller must store the
            // returned id on the SPOC.
            EntityList list = ServicesList.Create(spoc.ProjectId, spoc.AuthorId, "SPOC-" + spoc.SpocId.ToString() + "-DESIGNER", "Designer list for SPOC " + spoc.Title, true);
            ServicesList.AddPMember(spoc.AuthorId, list.ListId);
            return list.ListId;
        }

        public static List<EntitySpocSection> GetSections(int spocId)
        {
            Mapper<EntitySpocSection> map = new Mapper<EntitySpocSection>();
            return map.MapList(Dal.Spoc.DalSpoc.GetSections(spocId));
        }

        public static List<EntityEvent> GetAllSession(int spocId)
        {
            Mapper<EntityEvent> map = new Mapper<EntityEvent>();
            DataSet ds = Dal.Spoc.DalSpoc.GetAllSession(spocId);

            return map.MapList(ds);
        }

        public static DataSet GetPMStats(int spocId, int pPMId, int pSessionId, int pSectionId = -1, int pBeanId = -1)
        {
            // Argument order differs from the DAL call, where spocId goes last; section and bean
            // default to -1.
            return Dal.Spoc.DalSpoc.GetPMStats(pPMId, pSessionId, pSectionId, pBeanId, spocId);
        }

        /// <summary>
        /// Resolves the display URL for a SPOC illustration, trying in turn a /media/ or http(s)
        /// value used as is, the prefixed file in the project's thumbnail folder, then the
        /// spoc_media folder. When CATEGORY_ILLUSTRATION is 1 it also tries the idea media folder
        /// and the category or parent category thumbnail, and finally falls back to the default
        /// image. Every URL returned carries a ?v= suffix with Common.Version.
        /// </summary>
        public static string GetIllustration(string pPrefix, EntitySpoc spoc)
        {
            // The prefix is fixed to T1_ whatever the caller passes, matching the file name
            // SaveIllustration writes.
            pPrefix = "T1_";

            string fImageDefault = "/images/spoc/" + pPrefix + "default.jpg";

            if (spoc != null && spoc.SpocId > 0 && !string.IsNullOrWhiteSpace(spoc.Illustration))
            {
                //it's an external source : return the url
                if (!string.IsNullOrEmpty(spoc.Illustration) && spoc.Illustration.ToLower().Contains("/media/"))
                {
                    // The stored value is returned trimmed with the version appended; no file is
                    // checked.
                    return spoc.Illustration.Trim() + "?v=" + Common.Version;
                }

                //it's a tradition source : return the url
                if (spoc.Illustration.Contains("http://") || spoc.Illustration.Contains("https://"))
                {
                    return spoc.Illustration.Trim() + "?v=" + Common.Version;
                }
                
                // Plain file names are looked up in the per-project tipi_{projectId} folder with
                // the prefix added, e.g. T1_abc.jpg.
                string path = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + spoc.ProjectId.ToString() + "\\";
                string img = pPrefix + spoc.Illustration;

                if (File.Exists(path + img))
                    return "/thumbnails/tipi_" + spoc.ProjectId.ToString() + "/" + img + "?v=" + Common.Version;
                else
                {
                    // For local requests the URL points at the project's own site without checking
                    // that the file exists.
                    if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null && System.Web.HttpContext.Current.Request.IsLocal)
                    {
                        return Common.CurrentProject.Url + "//spoc_media/tipi_" + spoc.ProjectId.ToString() + "/" + img + "?v=" + Common.Version;
                    }

                    // Otherwise the file must exist in the spoc media storage folder, where
                    // SaveIllustration writes uploads.
                    if (File.Exists(CfgVar.SPOCMEDIA_STORAGE_PATH + "tipi_" + spoc.ProjectId.ToString() + "\\" + img))
                        return "/spoc_media/tipi_" + spoc.ProjectId.ToString() + "/" + img + "?v=" + Common.Version;
                }

                // A named illustration that is found nowhere falls back to the default image and
                // skips the category lookup below.
                return fImageDefault + "?v=" + Common.Version;
            }

            // Reached only when the SPOC is null, has no positive id or has a blank illustration.
            if (CfgVar.CATEGORY_ILLUSTRATION == 1)
            {
                //illustration from idea media directory
                if (!string.IsNullOrEmpty(spoc?.Illustration))
                {
                    // The /media part is removed from the stored value before the file is checked
                    // under the media storage root.
                    if (File.Exists(CfgVar.MEDIA_STORAGE_PATH + spoc?.Illustration.Replace("/media", "")))
                    {
                        return "/media/" + spoc?.Illustration + "?v=" + Common.Version;
                    }
                }

                // Falls back to the default category's illustration, then one level up to its
                // parent category's; no higher ancestors are tried.
                int idCategory = ServicesIdea.GetDefaultCategory(spoc.IdeaId);
                string path = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + spoc.ProjectId.ToString() + "\\";
                string img = pPrefix + spoc?.Illustration;

                if (idCategory > 0)
                {
                    EntityCategory entCategory = ServicesCategory.Get(idCategory, "");

                    img = pPrefix + entCategory?.Illustration;
                    if (File.Exists(path + img))
                        return "/thumbnails/tipi_" + spoc.ProjectId.ToString() + "/" + img + "?v=" + Common.Version;
                    else
                    {
                        if (entCategory?.ParentCategoryId > 0)
                        {
                            entCategory = ServicesCategory.Get((int)entCategory.ParentCategoryId, "");
                            img = pPrefix + entCategory?.Illustration;
                            if (File.Exists(path + img))
                                return "/thumbnails/tipi_" + spoc.ProjectId.ToString() + "/" + img + "?v=" + Common.Version;
                        }
                    }
                }
            }

            return fImageDefault + "?v=" + Common.Version;
        }

        public static string SaveIllustration(string path, int ideaId, int projectId)
        {
            // Uploads go to the tipi_{projectId} folder under spoc media storage, the same folder
            // GetIllustration checks.
            string rep_doc = CfgVar.SPOCMEDIA_STORAGE_PATH + "tipi_" + projectId.ToString() + "\\";
            Utils.CreateFolder(rep_doc);
            string ext = System.IO.Path.GetExtension(path);
            // The name joins the idea id, an MD5 of the source path plus a salt from
            // Utils.GetSalt(8), and the original extension.
            string fileName = ideaId.ToString() + Utils.GetMD5(path + Utils.GetSalt(8)) + ext;

            string fileSrc = rep_doc + "T1_" + fileName;
            string f_viewer = rep_doc + "T2_" + fileName;
            string f_print = rep_doc + "PR_" + fileName;

            if (File.Exists(fileSrc))
                File.Delete(fileSrc);

            // Any existing file with the same T1_ name is deleted first because File.Copy without
            // an overwrite flag throws when the target exists.
            File.Copy(path, fileSrc);

            try
            {
                // Resizes the copy in place to the configured T1 width and height; any failure is
                // swallowed, leaving the unresized copy.
                Utils.PrepareImage(fileSrc, (fileSrc), CfgVar.SPOC_MAIN_ILLUSTRATION_T1_WIDTH,
                   CfgVar.SPOC_MAIN_ILLUSTRATION_T1_HEIGHT);
            }
            catch (Exception)
            {
            }

            // The name is returned without the T1_ prefix; GetIllustration adds the prefix back
            // when building the URL.
            return fileName;
        }

        public static List<EntityMessage> GetSessionsFromBean(int promotionId, int beanId)
        {
            Mapper<EntityMessage> map = new Mapper<EntityMessage>();
            DataSet ds = Dal.Spoc.DalSpoc.GetSessionsFromBean(promotionId, beanId);
            // Sessions are mapped as EntityMessage objects and passed through
            // ServicesMessage.MapDelegates before being returned.
            var result = ServicesMessage.MapDelegates(map.MapList(ds));

            return result;
        }

        public static IEnumerable<int> GetPresentialResourcesId(int spocId)
        {
            // The DAL call runs here, but the idea_id values are read only when the result is
            // enumerated.
            var test = DalSpoc.GetPresentialResources(spocId)
                .Tables[0].AsEnumerable().Select(x => x.Field<int>("idea_id"));
            return test;
        }

        public static int GetDefaultSessionFree(int nSpocId)
        {
            var sessions = GetAllSession(nSpocId);
            int sessionId = 0;
            // The first session returned by the DAL is reused; only a SPOC with no session gets a
            // new free open session running from now for 1000 years.
            if (sessions.Any())
            {
                sessionId = sessions.First().EventId;
            }
            else
            {
                sessionId = ServicesSpoc.AddSession(DateTime.Now, DateTime.Now.AddYears(1000), "OPEN", 0,
                    ServicesSpoc.Get(nSpocId), true);
            }
            // The unlimited-time property is set on the chosen session in both cases.
            ServicesMessage.SetExtProp("SYS_UnlimitedTime", "true", sessionId);
            return sessionId;
        }

        public static IEnumerable<EntitySpoc> GetBlendisable(int resourceId)
        {
            var spocIds = DalSpoc
                .GetBlendisable(resourceId)
                .Tables[0]
                .AsEnumerable()
                .Select(x => x.Field<int>("idea_id"));

            // Select(Get) is lazy, so each enumeration of the result calls Get again for every id,
            // served from Get's cache after the first load.
            return spocIds.Select(Get);
        }

        public static List<EntityEvent> GetSessionsBySectionId(int projectId, int sectionId, int promotionId)
        {
            Mapper<EntityEvent> map = new Mapper<EntityEvent>();
            DataSet ds = DalSpoc.GetSessionsBySectionId(projectId, sectionId, promotionId);

            // Rows that EntityEventComparer treats as equal are reduced to one.
            var results = map.MapList(ds).Distinct(new EntityEventComparer()).ToList();
            return results;
        }

        /// <summary>
        /// Overload keyed by promotion type, separate from GetSections(int), which lists one SPOC's
        /// sections.
        /// </summary>
        public static List<LearningPathSections> GetSections(string promotionType)
        {
            Mapper<LearningPathSections> map = new Mapper<LearningPathSections>();
            DataSet ds = DalSpoc.GetLearningPathSections(promotionType);
            return map.MapList(ds);
        }

        public static bool IsInstructor(int learningPathId, int projectMemberId)
        {
            return DalSpoc.IsInstructor(learningPathId, projectMemberId);
        }

        public static int LearningPathScoreFromLastValidatedScorm(int hubLearningPathId, int projectMemberId)
        {
            return DalSpoc.LearningPathScoreFromLastValidatedScorm(hubLearningPathId, projectMemberId);
        }

        public static List<EntityIdea> GetBeansSummaryHomeWorkResources(int learningPathId)
        {
            List<EntityIdea> resources = new List<EntityIdea>();
            // Walks every section and each of its beans; beans without an idea (IdeaId 0 or less)
            // are skipped.
            var sections = GetSections(learningPathId);
            foreach (var section in sections)
            {
                var beans = ServicesSpocSection.GetBeans(section.SectionId);
                foreach (var bean in beans)
                {
                    if (bean.IdeaId > 0)
                    {
                        var idea = ServicesIdea.Get(bean.IdeaId, false);
                        // Only ideas whose modality is the exercise system tag are kept, in
                        // section then bean order.
                        if (idea.Modality != null && idea.Modality.Type == SystemTagType.exercise)
                        {
                            resources.Add(idea);
                        }
                    }
                }
            }
            return resources;
        }
    }
}
