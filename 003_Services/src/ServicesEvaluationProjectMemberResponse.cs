/*
 * Stores and reads a project member's response to an evaluation placed in a resource: a header row
 * holding the response date and the duration in seconds. Create hands those fields to
 * DalEvaluationProjectMemberResponse and returns its integer. DeleteCascade passes an id to the
 * DAL's cascading delete. Reads map DataSets through a per-call Mapper, either listing by
 * evaluation-in-resource id (optionally narrowed to one project member) or fetching one row by id.
 */
using System.Collections.Generic;
using Entities;
using log4net;
using Dal;

namespace Services
{
    public static class ServicesEvaluationProjectMemberResponse
    {
        public static int Create(EntityEvaluationProjectMemberResponse evaluationProjectMemberResponse)
        {
            // DurationInSecond is sent in seconds, and ResponseDate is sent as held on the entity.
            return DalEvaluationProjectMemberResponse.Create(evaluationProjectMemberResponse.EvaluationInResourceId, evaluationProjectMemberResponse.ProjectMemberId, evaluationProjectMemberResponse.ResponseDate,evaluationProjectMemberResponse.DurationInSecond);
        }

        /// <summary>
        /// The cascade happens inside the DAL call; this method only relays the DAL's boolean
        /// result.
        /// </summary>
        public static bool DeleteCascade(int id)
        {
            return DalEvaluationProjectMemberResponse.DeleteCascade(id);
        }

        #region "Get"
        public static List<EntityEvaluationProjectMemberResponse> GetByEvaluationInResourceId(int evaluationsInResourcesId)
        {
             Mapper<EntityEvaluationProjectMemberResponse> mapper = new Mapper<EntityEvaluationProjectMemberResponse>();
             var dataSet = DalEvaluationProjectMemberResponse.GetByEvaluationInResourceId(evaluationsInResourcesId);
             return mapper.MapList(dataSet);
        }

        /// <summary>
        /// Returns a list, so callers must handle zero or several responses from the same member
        /// for the same evaluation in resource.
        /// </summary>
        public static List<EntityEvaluationProjectMemberResponse> GetByEvaluationInResourceIdAndProjectMemberId(int evaluationsInResourcesId, int projectMemberId)
        {
            Mapper<EntityEvaluationProjectMemberResponse> mapper = new Mapper<EntityEvaluationProjectMemberResponse>();
            var dataSet = DalEvaluationProjectMemberResponse.GetByEvaluationInResourceIdAndProjectMemberId(evaluationsInResourcesId, projectMemberId);
            return mapper.MapList(dataSet);
        }

        /// <summary>
        /// Fetches one response header by its own id through the DAL's GetById and maps it with
        /// MapRow.
        /// </summary>
        public static EntityEvaluationProjectMemberResponse Get(int id) 
        {
            Mapper<EntityEvaluationProjectMemberResponse> mapper = new Mapper<EntityEvaluationProjectMemberResponse>();
            var dataSet = DalEvaluationProjectMemberResponse.GetById(id);
            return mapper.MapRow(dataSet);
        }
        #endregion
    }
}
