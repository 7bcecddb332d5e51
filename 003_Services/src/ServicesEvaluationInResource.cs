/*
 * Links evaluations to resources. Each EntityEvaluationInResource carries an evaluation id
 * together with an idea id, a message id, a project member id and a delay in days. Reads go
 * through DalEvaluationInResource and a per-call Mapper: by row id, by idea id, by session id, or
 * all rows. Create and Update unpack the entity into scalar arguments. Unlike the evaluation
 * services, they return the DAL's integer instead of reloading the entity.
 */
using System.Collections.Generic;
using Entities;
using System.IO;
using Dal;
using log4net;

namespace Services
{
    public static class ServicesEvaluationInResource
    {
        public static EntityEvaluationInResource Get(int id)
        {
            Mapper<EntityEvaluationInResource> mapper = new Mapper<EntityEvaluationInResource>();
            var dataSet = DalEvaluationInResource.Get(id);
            return mapper.MapRow(dataSet);
        }
        
        /// <summary>
        /// Returns a list because several evaluations can be placed on the same idea. Callers must
        /// handle an empty list.
        /// </summary>
        public static List<EntityEvaluationInResource> GetByIdeaId(int ideaId)
        {
            Mapper<EntityEvaluationInResource> mapper = new Mapper<EntityEvaluationInResource>();
            var dataSet = DalEvaluationInResource.GetByIdeaId(ideaId);
            return mapper.MapList(dataSet);
        }

        /// <summary>
        /// The argument is a session id, passed as-is to the DAL method with the same ISessionId
        /// name, which does the filtering.
        /// </summary>
        public static List<EntityEvaluationInResource> GetByISessionId(int sessionId)
        {
            Mapper<EntityEvaluationInResource> mapper = new Mapper<EntityEvaluationInResource>();
            var dataSet = DalEvaluationInResource.GetByISessionId(sessionId);
            return mapper.MapList(dataSet);
        }

        public static List<EntityEvaluationInResource> GetAll()
        {
            Mapper<EntityEvaluationInResource> mapper = new Mapper<EntityEvaluationInResource>();
            var dataSet = DalEvaluationInResource.GetAll();
            return mapper.MapList(dataSet);
        }

        public static int Create(EntityEvaluationInResource evaluationInResource)
        {
            // DelayDay is sent in days as stored on the entity, after the project member id.
            return DalEvaluationInResource.Create(evaluationInResource.EvaluationId, evaluationInResource.IdeaId, evaluationInResource.MessageId,evaluationInResource.ProjectMemberId, evaluationInResource.DelayDay);
        }

        public static int Update(EntityEvaluationInResource evaluationInResource)
        {
            // This differs from Create only by also sending Id first, which selects the row to
            // change.
            return DalEvaluationInResource.Update(evaluationInResource.Id, evaluationInResource.EvaluationId, evaluationInResource.IdeaId, evaluationInResource.MessageId, evaluationInResource.ProjectMemberId, evaluationInResource.DelayDay);
        }

        
    }
}
