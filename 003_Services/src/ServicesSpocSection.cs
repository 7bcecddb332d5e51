/*
 * Service for SPOC sections over DalSpocSection. Sections are loaded by id or by code, created and
 * saved, and their beans, knowledges, availability and per-member stats are read. Create inserts a
 * section and saves it again with the trimmed title, the same pattern as bean and quiz creation.
 * GetStatistics turns a member's stat row for a section into a progress state. None of these loads
 * are cached, unlike SPOC and bean loads.
 */
using Dal;
using kernel;
using kernel.Enums;
using galrovex;
using System;
using System.Collections.Generic;
using System.Data;
using Dal.Spoc;
using Entities;

namespace Services
{
    public static class ServicesSpocSection
    {
        public static EntitySpocSection Get(int sectionId)
        {
            Mapper<EntitySpocSection> map = new Mapper<EntitySpocSection>();
            DataSet ds = DalSpocSection.SpocSectionGetInfo(sectionId);

            return map.MapRow(ds);
        }

        public static EntitySpocSection Get(string code)
        {
            DataSet ds = DalSpocSection.SpocSectionGetInfo(code);
            Mapper<EntitySpocSection> map = new Mapper<EntitySpocSection>();
            return map.MapRow(ds);
        }

        public static int Update(EntitySpocSection spocSection)
        {
            return DalSpocSection.Update(spocSection.Title, spocSection.Description, spocSection.Illustration, 
                spocSection.CreationDate, spocSection.AuthorId,
                spocSection.Position, spocSection.SectionId, spocSection.Code, spocSection.Program);
        }
        public static int SetAvailability(bool exist, int sectionId, int sessionId, DateTime date, string message, DateTime? beginDate = null, DateTime? endDate = null)
        {
            // Availability is written through DalSpoc rather than DalSpocSection; beginDate and
            // endDate are optional.
            return DalSpoc.SpocSectionSetAvailability(exist, sectionId, sessionId, date, message, beginDate, endDate);
        }

        public static EntitySpocSection Create(int spocId, string title, int pAuthorId)
        {
            EntitySpocSection section = null;
            int sectionId = 1;
            if (!string.IsNullOrEmpty(title))
            {
                title = title.Trim();
            }
            if (sectionId > 0)
            {
                // The result is null when the DAL gives no positive id; otherwise the new section
                // is reloaded and saved with the trimmed title.
                sectionId = DalSpocSection.Create(spocId, title, pAuthorId);
                if (sectionId > 0)
                {
                    section = ServicesSpocSection.Get(sectionId);

                    section.Title = title;
                    ServicesSpocSection.Update(section);
                }
            }

            return section;
        }

        public static DataSet GetPMStat(int pMId, int sessionId, int sectionId)
        {
            return DalSpocSection.GetPMStat(pMId, sessionId, sectionId);
        }

        public static string GetIllustration(string pPrefix, int spocId, string illustration)
        {
            // Loads the whole SPOC only to get its project id for the folder path.
            int projectId = ServicesSpoc.Get(spocId).ProjectId;
            string defaultImg = "/images//spoc/" + pPrefix + "default.jpg";
            string path = CfgVar.SPOCMEDIA_STORAGE_PATH + "tipi_" + projectId.ToString() + "\\";
            string file = pPrefix + illustration;

            // Unlike ServicesSpoc.GetIllustration, no version suffix is added and the caller's
            // prefix is used as given.
            if (System.IO.File.Exists(path + file))
                return "/spoc_media/tipi_" + projectId.ToString() + "/" + file;

            return defaultImg;
        }

        public static List<EntitySpocBean> GetBeans(int sectionID)
        {
            Mapper<EntitySpocBean> map = new Mapper<EntitySpocBean>();
            DataSet ds = DalSpocSection.GetBeans(sectionID);

            return map.MapList(ds);
        }

        public static List<EntitySpocKnowledge> GetKnowledges(int sectionId)
        {
            Mapper<EntitySpocKnowledge> map = new Mapper<EntitySpocKnowledge>();
            DataSet ds = DalSpocSection.GetKnowledges(sectionId);

            return map.MapList(ds);
        }

        public static DataSet IsAvailable(int? pSectionId, int pSessionId)
        {
            return DalSpocSection.IsAvailable(pSectionId, pSessionId);
        }

        public static void DropAvailability(int pSessionId, int sectionId)
        {
            DalSpocSection.DropAvailability(pSessionId, sectionId);
        }

        public static EntitySpocSectionStat GetStatistics(int projectMemberId, int sessionId, int sectionId)
        {
            // Starts as NotStarted and stays so unless both ids are positive and a stat row
            // exists.
            EntitySpocSectionStat response = new EntitySpocSectionStat { Progress = ResourceProgress.NotStarted };
            if (projectMemberId > 0 && sessionId > 0)
            {
                DataSet ds = ServicesSpocSection.GetPMStat(projectMemberId, sessionId, sectionId);
                if (Utils.IsDataSetValid(ds))
                {
                    DataRow currentResult = ds.Tables[0].Rows[0];

                    int beanCompleted;
                    // Missing or non-numeric counts parse to 0 through TryParse.
                    int.TryParse(currentResult["CompletedBeanCount"]?.ToString(), out beanCompleted);
                    response.BeanCompleted = beanCompleted;

                    int beanCount;
                    int.TryParse(currentResult["BeanCount"]?.ToString(), out beanCount);
                    response.BeanCount = beanCount;

                    int elaspedTime;
                    int.TryParse(currentResult["ElapsedTime"]?.ToString(), out elaspedTime);
                    response.ElapsedTime = elaspedTime;
                    // A recorded last connection marks the section as Started; it is Completed
                    // when completed beans equal the bean count, e.g. 3 of 3, and also 0 of 0.
                    if (currentResult["LastConn"] != DBNull.Value)
                    {
                        response.Progress = ResourceProgress.Started;
                        if (response.BeanCompleted == response.BeanCount)
                        {
                            response.Progress = ResourceProgress.Completed;
                        }
                    }
                }
            }
            return response;
        }
    }
}
