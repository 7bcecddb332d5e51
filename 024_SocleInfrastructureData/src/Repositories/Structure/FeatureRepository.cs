/*
 * Reads, searches, pages, creates and removes features through the shared context. Most reads go
 * through LINQ on the Features set, so their results are tracked and edits to them are saved with
 * the context. The per-project read instead sends raw SQL, and its results are not tracked. New
 * and removed features are written only when the context is saved.
 */
using System.Collections.Generic;
using System.Linq;
using Seedwork.DomainModel.Specifications;
using Seedwork.Infrastructure.EF;
using Socle.DomainModel.Structure.FeatureBlock;

// Socle.Infrastructure.Data.Repositories.Structure.FeatureRepository

namespace Socle.Infrastructure.Data.Repositories.Structure
{
    public class FeatureRepository : EFRepositoryBase<JaltaRelDbContext>, IFeatureRepository
    {
        public FeatureRepository(JaltaRelDbContext context) : base(context)
        {
        }

        public Feature GetFeatureById(int featureId)
        {
            return _context.Features.Find(featureId);
        }

        public Feature GetFeatureByCode(string featureCode)
        {
            // Unlike the application configuration lookup, the code is matched across all
            // projects. With several matches the row returned is not fixed; it returns null when
            // none matches.
            return _context.Features.FirstOrDefault(a => a.Code == featureCode);
        }

        public IPageResult<Feature> PaginateFeature(ISpecification<Feature> specification)
        {
            return _context.Features.Where(specification.SatisfiedBy()).Page(specification.PaginedBy());
        }

        public IEnumerable<Feature> SearchFeature(ISpecification<Feature> specification)
        {
            return _context.Features.Where(specification.SatisfiedBy()).AsEnumerable();
        }

        public IEnumerable<Feature> GetFeaturesByProjectId(int projectId)
        {
            IEnumerable<Feature> features;

            // Entities returned by Database.SqlQuery are never tracked by the context, so changes
            // to them are not saved. The selected column names must match the Feature property
            // names. The {0} placeholder becomes a SQL parameter, and the query runs on each
            // enumeration.
            features = _context.Database.SqlQuery<Feature>("SELECT [Id],[Code],[Label],[Description],[Enabled],[ProjectId] FROM [dbo].[Feature] where ProjectId = {0}", projectId);

            return features;
        }

        public Feature CreateFeature()
        {
            var e = _context.Features.Create();
            return _context.Features.Add(e);
        }

        /// <summary>
        /// A feature belongs to a single project, so one removed from its project is deleted on the
        /// next save.
        /// </summary>
        public void RemoveFeature(Feature feature)
        {
            // The feature must already be tracked by this context, for example from GetFeatureById
            // or SearchFeature. One from GetFeaturesByProjectId is not tracked, and Remove rejects
            // it.
            _context.Features.Remove(feature);
        }
    }
}
