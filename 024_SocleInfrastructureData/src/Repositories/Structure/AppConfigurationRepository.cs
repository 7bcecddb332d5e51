/*
 * Wraps the AppConfigurations set of the shared context. It offers lookup by key or by code within
 * a project, specification-based search and paging, and creation of new entries. No method saves
 * anything; added or changed entries reach the database only when the context is saved.
 */
using System.Collections.Generic;
using System.Linq;
using Seedwork.DomainModel.Specifications;
using Seedwork.Infrastructure.EF;
using Socle.DomainModel.Structure.AppConfigurationBlock;

// Socle.Infrastructure.Data.Repositories.Structure.AppConfigurationRepository

namespace Socle.Infrastructure.Data.Repositories.Structure
{
    public class AppConfigurationRepository : EFRepositoryBase<JaltaRelDbContext>, IAppConfigurationRepository
    {
        public AppConfigurationRepository(JaltaRelDbContext context) : base(context)
        {
        }

        public AppConfiguration GetAppConfigurationById(int appConfigurationId)
        {
            // Find returns an already tracked entity without a query when one has this key, and
            // returns null when no row matches.
            return _context.AppConfigurations.Find(appConfigurationId);
        }

        public AppConfiguration GetAppConfigurationByCode(string appConfigurationCode, int projectId)
        {
            // Codes are matched within one project, so the same code may exist in several
            // projects. It returns null when nothing matches, and with several matches the row
            // chosen is not fixed because no ordering is applied.
            return _context.AppConfigurations.FirstOrDefault(a => a.Code == appConfigurationCode && a.ProjectId == projectId);
        }

        public IPageResult<AppConfiguration> PaginateAppConfiguration(ISpecification<AppConfiguration> specification)
        {
            return _context.AppConfigurations.Where(specification.SatisfiedBy()).Page(specification.PaginedBy());
        }

        public IEnumerable<AppConfiguration> SearchAppConfiguration(ISpecification<AppConfiguration> specification)
        {
            // The filter is translated to SQL, but the query only runs when the result is
            // enumerated, again on each enumeration, and it needs the context to still be alive.
            return _context.AppConfigurations.Where(specification.SatisfiedBy()).AsEnumerable();
        }

        public AppConfiguration CreateAppConfiguration()
        {
            // Create gives a proxy with default property values, and Add marks it Added so it is
            // inserted on the next save.
            var e = _context.AppConfigurations.Create();
            return _context.AppConfigurations.Add(e);
        }
    }
}
