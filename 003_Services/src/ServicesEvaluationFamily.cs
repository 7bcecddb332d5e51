/*
 * Service for evaluation families over DalEvaluationFamily, following the same pattern as the
 * evaluation service. Reads map the DataSet into a list or a single EntityEvaluationFamily, by
 * numeric id or by external id. Create writes ExternalId, Title, Description and Order, then
 * reloads the family by the returned id. Update also sends Id and returns the DAL's integer.
 */
using System.Collections.Generic;
using System.Linq;
using Entities;
using Dal;
using log4net;

namespace Services
{
    public static class ServicesEvaluationFamily
    {
        public static List<EntityEvaluationFamily> GetAll()
        {
            Mapper<EntityEvaluationFamily> mapper = new Mapper<EntityEvaluationFamily>();
            var dataSet = DalEvaluationFamily.GetAll();

            return mapper.MapList(dataSet);
        }

        public static EntityEvaluationFamily Get(int id)
        {
            Mapper<EntityEvaluationFamily> mapper = new Mapper<EntityEvaluationFamily>();
            var dataSet = DalEvaluationFamily.Get(id);

            return mapper.MapRow(dataSet);
        }

        public static EntityEvaluationFamily Get(string extId)
        {
            Mapper<EntityEvaluationFamily> mapper = new Mapper<EntityEvaluationFamily>();
            var dataSet = DalEvaluationFamily.GetByExtId(extId);

            return mapper.MapRow(dataSet);
        }

        public static bool Delete(int id)
        {
            return DalEvaluationFamily.Delete(id);
        }

        public static EntityEvaluationFamily Create(EntityEvaluationFamily family)
        {
            // Order is passed along with the text fields. Wrapping the DAL call in Get returns the
            // reloaded family instead of an id.
            return Get(DalEvaluationFamily.Create(family.ExternalId, family.Title, family.Description,family.Order));
        }
       
        public static int Update(EntityEvaluationFamily evaluationFamily)
        {
            // Id selects the row to change; the other four fields are the same ones Create writes.
            return DalEvaluationFamily.Update(evaluationFamily.Id, evaluationFamily.ExternalId, evaluationFamily.Title, evaluationFamily.Description, evaluationFamily.Order);
        }

    }
}
