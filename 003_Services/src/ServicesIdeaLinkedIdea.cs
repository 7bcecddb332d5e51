/*
 * Loads idea-to-idea links and fills each EntityLinkedIdea with related ideas fetched through
 * ServicesIdea. Each read maps rows with Mapper, then walks the list and, for rows with a positive
 * id on the relevant side, loads the linked idea, main idea or section. A projectId of 0, the
 * default, is replaced by Common.CurrentProjectId, and related ideas are loaded only when the
 * resolved project id is positive. The TopThree methods return ideas rather than links and attach
 * the ServicesIdea delegates.
 */
using Dal;
using Dal.Idea;
using Entities;
using System.Collections.Generic;

namespace Services
{
    public static class ServicesIdeaLinkedIdea
    {
        /// <summary>
        /// Fills Idea with ServicesIdea.Get, where the main-idea lookups use GetSimple.
        /// </summary>
        public static List<EntityLinkedIdea> GetAllById(int id, int? projectId = 0)
        {
            // 0 stands for no explicit project; a call passing only id uses the current project.
            if(projectId == 0)
            {
                projectId = Common.CurrentProjectId;
            }

            var data = DalILinkedIdea.GetAllById(id, projectId.Value);
            Mapper<EntityLinkedIdea> mapper = new Mapper<EntityLinkedIdea>();
            var listLiedIdea = mapper.MapList(data);

            foreach (EntityLinkedIdea by in listLiedIdea)
            {
                if (by != null && by.LinkedIdeaId > 0)
                {
                    if (projectId > 0)
                    {
                        by.Idea = ServicesIdea.Get(by.LinkedIdeaId);
                    }
                }
            }
            return listLiedIdea;
        }

        /// <summary>
        /// For each link with a positive LinkedIdeaId, fills Idea with GetSimple and Section with
        /// the full idea for SectionIdeaId.
        /// </summary>
        public static List<EntityLinkedIdea> GetByMainIdeaId(int mainIdeaId, int? projectId = 0)
        {
            List<EntityLinkedIdea> linkedIdea = new List<EntityLinkedIdea>();
            // The data source is disposed when the block ends, after mapping and the follow-up
            // lookups.
            using (var data = DalILinkedIdea.GetByMainIdeaId(mainIdeaId))
            {
                if (projectId == 0)
                {
                    projectId = Common.CurrentProjectId;
                }

                Mapper<EntityLinkedIdea> mapper = new Mapper<EntityLinkedIdea>();
                linkedIdea = mapper.MapList(data);

                foreach (EntityLinkedIdea by in linkedIdea)
                {
                    if (by != null && by.LinkedIdeaId > 0)
                    {
                        if (projectId > 0)
                        {
                            by.Idea = ServicesIdea.GetSimple(by.LinkedIdeaId);
                            by.Section = ServicesIdea.Get(by.SectionIdeaId);
                        }
                    }
                }
            }
            return linkedIdea;
        }

        /// <summary>
        /// Differs from GetByMainIdeaId in that the data source is not wrapped in using and Section
        /// is loaded for every row, not only for rows passing the id and project checks.
        /// </summary>
        public static List<EntityLinkedIdea> GetAllByMainIdeaId(int mainIdeaId, int? projectId = 0)
        {
            if (projectId == 0)
            {
                projectId = Common.CurrentProjectId;
            }

            var data = DalILinkedIdea.GetByMainIdeaId(mainIdeaId);
            Mapper<EntityLinkedIdea> mapper = new Mapper<EntityLinkedIdea>();
            var linkedIdea = mapper.MapList(data);

            foreach(EntityLinkedIdea by in linkedIdea)
            {
                if (by != null && by.LinkedIdeaId > 0)
                {
                    if (projectId > 0)
                    {
                        by.Idea = ServicesIdea.GetSimple(by.LinkedIdeaId);
                    }
                }
                by.Section = ServicesIdea.Get(by.SectionIdeaId);
            }
            return linkedIdea;
        }

        /// <summary>
        /// Reverse lookup: finds links pointing at linkedIdeaId in the current project and fills
        /// Idea with the main idea, not the linked one.
        /// </summary>
        public static List<EntityLinkedIdea> GetByLinkedIdeaId(int linkedIdeaId)
        {
            var data = DalILinkedIdea.GetByLinedIdeaId(linkedIdeaId, Common.CurrentProjectId);
            Mapper<EntityLinkedIdea> mapper = new Mapper<EntityLinkedIdea>();
            var listLinkedIdea = mapper.MapList(data);

            foreach (EntityLinkedIdea by in listLinkedIdea)
            {
                if (by != null && by.MainIdeaId > 0)
                {
                    if (Common.CurrentProjectId > 0)
                    {
                        by.Idea = ServicesIdea.Get(by.MainIdeaId);
                    }
                }
            }
            return listLinkedIdea;
        }

        /// <summary>
        /// Returns the DAL's integer result as is.
        /// </summary>
        public static int Save(EntityLinkedIdea linkedIdea)
        {
            return DalILinkedIdea.Save(linkedIdea);
        }

        public static void Delete(int id)
        {
            DalILinkedIdea.Delete(id);
        }

        /// <summary>
        /// Passes mainIdeaId to DalILinkedIdea.DeleteAll, whereas Delete takes a single link id.
        /// </summary>
        public static void DeleteAll(int mainIdeaId)
        {
            DalILinkedIdea.DeleteAll(mainIdeaId);
        }
        /// <summary>
        /// The three TopThree methods differ only in the DAL query used (week, year, month); their
        /// results get ServicesIdea.MapDelegates.
        /// </summary>
        public static List<EntityIdea> TopThreeCurrentWeekResources(int mainIdeaId, int projectId)
        {
            var data = DalILinkedIdea.TopThreeCurrentWeekResources(mainIdeaId, projectId);
            var mapper = new Mapper<EntityIdea>();
            return ServicesIdea.MapDelegates(mapper.MapList(data));
        }
        public static List<EntityIdea> TopThreeCurrentYearResources(int mainIdeaId, int projectId)
        {
            var data = DalILinkedIdea.TopThreeCurrentYearResources(mainIdeaId, projectId);
            var mapper = new Mapper<EntityIdea>();
            return ServicesIdea.MapDelegates(mapper.MapList(data));
        }
        public static List<EntityIdea> TopThreeCurrentMonthResources(int mainIdeaId, int projectId)
        {
            var data = DalILinkedIdea.TopThreeCurrentMonthResources(mainIdeaId, projectId);
            var mapper = new Mapper<EntityIdea>();
            return ServicesIdea.MapDelegates(mapper.MapList(data));
        }
    }
}
