/*
 * Reads and writes evaluation email records by calling the data layer and mapping the returned
 * DataSets to EntityEvaluationEmails with the generic Mapper. Lookups filter by
 * evaluation-in-resource id, by project member id, or by both. Create and Update pass the entity's
 * four fields straight through.
 */
using System.Collections.Generic;

using kernel;

using Entities;

namespace Services
{
    public static class ServicesEvaluationEmails
    {
        // METHODES METIERS
        public static List<EntityEvaluationEmails> EvaluationGetEmailByEvaluationInResourceId(int EvaluationInResourceId)
        {
            var _mapper = new Mapper<EntityEvaluationEmails>();
            var _ds = Dal.DalEvaluationEmails.EvaluationGetEmailByEvaluationInResourceId(EvaluationInResourceId);
            return _mapper.MapList(_ds);
        }

        public static EntityEvaluationEmails EvaluationGetEmailByEvaluationInResourceIdAndProjectMemberId(int EvaluationInResourceId, int ProjectMemberId)
        {
            // MapRow yields one entity for the pair of ids rather than a list, so the DataSet is
            // read as a single record.
            var _mapper = new Mapper<EntityEvaluationEmails>();
            var _ds = Dal.DalEvaluationEmails.EvaluationGetEmailByEvaluationInResourceIdAndProjectMemberId(EvaluationInResourceId, ProjectMemberId);
            return _mapper.MapRow(_ds);
        }

        public static List<EntityEvaluationEmails> EvaluationGetEmailsByProjectMemberId(int ProjectMemberId)
        {
            var _mapper = new Mapper<EntityEvaluationEmails>();
            var _ds = Dal.DalEvaluationEmails.EvaluationGetEmailsByProjectMemberId(ProjectMemberId);
            return _mapper.MapList(_ds);
        }

        // CRUD
        public static int Create(EntityEvaluationEmails EvaluationEmail)
        {
            // Returns the data layer's integer result unchanged; no field is validated here, so
            // values reach the data layer as given.
            return Dal.DalEvaluationEmails.Create(
                    EvaluationEmail.ProjectMemberId,
                    EvaluationEmail.EvaluationInResourceId,
                    EvaluationEmail.EmailSent,
                    EvaluationEmail.EmailSentDateTime
            );
        }

        public static int Update(EntityEvaluationEmails EvaluationEmail)
        {
            // Passes the same four fields in the same order as Create and returns the data layer's
            // integer result.
            return Dal.DalEvaluationEmails.Update(
                    EvaluationEmail.ProjectMemberId,
                    EvaluationEmail.EvaluationInResourceId,
                    EvaluationEmail.EmailSent,
                    EvaluationEmail.EmailSentDateTime

            );
        }
    }
}
