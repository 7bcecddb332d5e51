/*
 * Create, read, update and delete service for evaluations over DalEvaluation. Each read builds a
 * Mapper and turns the DataSet into a list or a single EntityEvaluation, looked up by numeric id
 * or by external id. Create sends only ExternalId, Title, Description and FamilyId to the DAL,
 * then reloads the evaluation by the id that comes back. Update sends the same fields plus Id and
 * returns the DAL's integer.
 */
using System.Collections.Generic;
using Entities;
using Dal;
using log4net;

namespace Services
{
    public static class ServicesEvaluation
    {
        public static List<EntityEvaluation> GetAll()
        {
            Mapper<EntityEvaluation> mapper = new Mapper<EntityEvaluation>();
            var dataSet = DalEvaluation.GetAll();

            return mapper.MapList(dataSet);
        }

        public static EntityEvaluation Get(int id)
        {
            Mapper<EntityEvaluation> mapper = new Mapper<EntityEvaluation>();
            var dataSet = DalEvaluation.Get(id);

            return mapper.MapRow(dataSet);
        }

        /// <summary>
        /// Uses the DAL's external-id lookup, so a caller can resolve an evaluation without knowing
        /// its database id.
        /// </summary>
        public static EntityEvaluation Get(string extId)
        {
            Mapper<EntityEvaluation> mapper = new Mapper<EntityEvaluation>();
            var dataSet = DalEvaluation.GetByExtId(extId);

            return mapper.MapRow(dataSet);
        }

        public static bool Delete(int id)
        {
            return DalEvaluation.Delete(id);
        }

        public static EntityEvaluation Create(EntityEvaluation evaluation)
        {
            // The reload through Get means the caller receives the stored evaluation, not the
            // object it passed in.
            return Get(DalEvaluation.Create(evaluation.ExternalId, evaluation.Title, evaluation.Description, evaluation.FamilyId));
        }

        public static int Update(EntityEvaluation evaluationFamily)
        {
            return DalEvaluation.Update(evaluationFamily.Id, evaluationFamily.ExternalId, evaluationFamily.Title, evaluationFamily.Description, evaluationFamily.FamilyId);
        }
    }
}
