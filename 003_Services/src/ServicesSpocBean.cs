/*
 * Service for SPOC beans. Get caches each bean's DataSet under CachedSpocBeanGetInfo_{id}, and
 * Update clears that key before writing, so reads after an update reload from the DAL.
 * UpdatePMStat records a member's status on a bean and then, when every bean in its section is
 * completed, sets the section's knowledges for that member and session.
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
    public static class ServicesSpocBean
    {
        public static EntitySpocBean Get(int beanId)
        {
            Mapper<EntitySpocBean> map = new Mapper<EntitySpocBean>();
            string key = String.Format("CachedSpocBeanGetInfo_{0}", beanId);
            DataSet result = CacheManager<DataSet>.Get(key, delegate
            {
                return Dal.Spoc.DalSpocBean.Load(beanId);
            });

            return map.MapRow(result);
        }

        public static EntitySpocBean Create(int sectionId, int authorId, string title)
        {
            EntitySpocBean bean = null;
            int beanId = 1;
            if (!string.IsNullOrEmpty(title))
            {
                title = title.Trim();
            }
            if (beanId > 0)
            {
                // The result is null when the DAL gives no positive id; otherwise the new bean is
                // reloaded and saved again with the trimmed title.
                beanId = DalSpocBean.Create(sectionId, authorId, title);
                if (beanId > 0)
                {
                    bean = ServicesSpocBean.Get(beanId);

                    bean.Title = title;
                    ServicesSpocBean.Update(bean);
                }
            }

            return bean;
        }

        public static int Update(EntitySpocBean bean)
        {
            // The cache key is dropped before the write so the next Get reloads the bean.
            CacheManager<DataSet>.Remove(string.Format("CachedSpocBeanGetInfo_{0}", bean.BeanId));
            return Dal.Spoc.DalSpocBean.Update(bean.Title, bean.Introduction, bean.Illustration, bean.CreationDate,
                bean.AuthorId, bean.SectionId, bean.Position, bean.IdeaId, bean.Duration
                , bean.QuizId, bean.CustomParameter, bean.CreatedFromIdea,
                bean.IsSynchronous, bean.IsMission, bean.DisplayCommunityLink, bean.ValidationNext, bean.BeanId);
        }

        public static bool UpdatePMStat(int beanId, int pPMId, int pSessionId, string pStatus, int pScore = 0, int pElapsedTime = 0, bool pPresent = false, string pComment = "")
        {
            DalSpocBean.UpdatePMStat(pPMId, pSessionId, pStatus, pScore, pElapsedTime, pPresent, pComment, beanId);

            //If all beans of the section are completed, set knowledge
            var bean = ServicesSpocBean.Get(beanId);
            // One status query runs per bean, and the loop stops at the first bean that is not
            // completed, compared case-insensitively with ElementStatus.Completed.
            var beans = ServicesSpocSection.GetBeans(bean.SectionId);
            var isSectionCompleted = true;
            foreach (var currentBean in beans)
            {
                if (ServicesSpocBean.GetPMStatus(pPMId, pSessionId, currentBean.BeanId).ToLower() != ElementStatus.Completed.ToString().ToLower())
                {
                    isSectionCompleted = false;
                    break;
                }    
            }
            // Each knowledge of the section is set for the member and session; the method returns
            // true whatever the DAL calls do.
            if (isSectionCompleted)
            {
                var knowledges = ServicesSpocSection.GetKnowledges(bean.SectionId);
                foreach (var knowledge in knowledges)
                {
                    ServicesSpocKnowledge.SetPMKnowledge(pPMId, pSessionId, knowledge.KnowledgeId);
                }
            }
            return true;
        }

        public static DataSet GetPMStat(int pPMId, int pSessionId, int beanId)
        {
            return Dal.Spoc.DalSpocBean.GetPMStat(pPMId, pSessionId, beanId);
        }

        public static string GetPMStatus(int pPMId, int pSessionId, int beanId)
        {
            // Defaults to the NotStarted name when the result table has no row; otherwise the
            // first row's Status text is returned as stored.
            string nResult = ElementStatus.NotStarted.ToString();
            DataTable dtStat = GetPMStat(pPMId, pSessionId, beanId).Tables["result"];
            if (dtStat.Rows.Count > 0)
            {
                nResult = dtStat.Rows[0]["Status"].ToString();
            }
            return nResult;
        }
    }
}
