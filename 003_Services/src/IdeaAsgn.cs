/*
 * Service layer for idea assignments. Each method forwards to DalIdeaAsgn, and the reads map the
 * returned DataSet to EntityIdeaAsgn or ProjectMemberScore through Mapper. The "Mine" variants
 * take the project member from Common.CurrentPMember, so their result depends on that being set
 * for the current context.
 */
using System;
using System.Data;
using System.Linq;
using Dal.Idea;
using Entities;
using galrovex;

namespace Services
{
    public class IdeaAsgn
    {
        public IdeaAsgn() { }

        public static EntityIdeaAsgn Get(int ideaAsgnId)
        {
            DataSet ds = DalIdeaAsgn.Load(ideaAsgnId);
            var mapper = new Mapper<EntityIdeaAsgn>();

            // Null when no assignment row comes back.
            return mapper.MapRow(ds);
        }

        public static EntityIdeaAsgn Get(int pPMId, int pIdeaId, int eventId = 0)
        {
            // The using block disposes the DataSet once the entity has been mapped from it.
            using (var ds = DalIdeaAsgn.Load(pPMId, pIdeaId, eventId))
            {
                var mapper = new Mapper<EntityIdeaAsgn>();
                return mapper.MapRow(ds);
            }
        }

        public static EntityIdeaAsgn GetMine(int pIdeaId)
        {
            // When there is no current member, the id falls back to 0 and the load still runs with
            // that id.
            using (var ds = DalIdeaAsgn.Load(Common.CurrentPMember?.PMemberId ?? 0, pIdeaId, 0))
            {
                var mapper = new Mapper<EntityIdeaAsgn>();
                return mapper.MapRow(ds);
            }
        }

        public static EntityIdeaAsgn GetActiveSessionMine(int resourceId)
        {
            using (DataSet ds = DalIdeaAsgn.LoadWithSessions(Common.CurrentPMember?.PMemberId ?? 0, resourceId))
            {
                var mapper = new Mapper<EntityIdeaAsgn>();
                // Rows whose Status is exactly "CANCELED" are dropped before the first row is
                // taken, so rows CANCELED then STARTED return the STARTED one. The comparison is
                // case-sensitive, and null is returned if no row remains.
                return mapper.MapList(ds).Where(x => x.Status != "CANCELED").FirstOrDefault();
            }
        }

        public static int Create(int pIdeaId, int pPmId, int assignerId, string status = null, DateTime? targetDate = null, int eventId = 0)
        {
            return DalIdeaAsgn.Create(pIdeaId, pPmId, assignerId, status, targetDate, eventId);
        }

        public static bool CreateOrUpdateStatus(int pPMId, int pIdeaId, string pStatus, int eventId = 0, int assignerId = 0, DateTime? targetDate = null, DateTime? statusDate = null, int score = 0, int elapsedtime = 0, bool? mandatory = null)
        {
            if (assignerId == 0) // no assigner : self assignation
                assignerId = pPMId;
            return DalIdeaAsgn.CreateOrUpdateStatus(pPMId, pIdeaId, pStatus, eventId, assignerId, targetDate, statusDate, score, elapsedtime, mandatory);
        }

        public static bool UpdateStatus(int ideaAsgnStatus, string status)
        {
            return DalIdeaAsgn.UpdateStatus(ideaAsgnStatus, status);
        }

        public static void UpdateFromScorm(int projectMemberId, int ideaId)
        {
            DalIdeaAsgn.UpdateFromScorm(projectMemberId, ideaId);
        }

        public static int Save(EntityIdeaAsgn resourceTraining)
        {
            // The outcome of the DAL call is not inspected, so 1 is returned whenever Update
            // returns without throwing.
            DalIdeaAsgn.Update(resourceTraining);
            return 1;
        }

        public static ProjectMemberScore CalculateProjectMemberResourceScore(int ProjectMemberId, int ResourceId)
        {
            using (var ds = Dal.Idea.DalIdeaAsgn.CalculateProjectMemberResourceScore(ProjectMemberId, ResourceId))
            {
                var mapper = new Mapper<ProjectMemberScore>();
                // Null when the score query yields no valid DataSet.
                return mapper.MapRow(ds);
            }
        }
    }
}
