/*
 * Declares persistence access for configuration entries. Lookup by code is made within a given
 * project, and search and pagination both take a specification such as the one
 * SearchAppConfiguration builds.
 */
using Seedwork.DomainModel.Specifications;
using System.Collections.Generic;

namespace Socle.DomainModel.Structure.AppConfigurationBlock
{
    public interface IAppConfigurationRepository
    {
        AppConfiguration GetAppConfigurationById(int appConfigurationId);

        AppConfiguration GetAppConfigurationByCode(string appConfigurationCode, int projectId);

        IEnumerable<AppConfiguration> SearchAppConfiguration(ISpecification<AppConfiguration> specification);

        IPageResult<AppConfiguration> PaginateAppConfiguration(ISpecification<AppConfiguration> specification);

        AppConfiguration CreateAppConfiguration();
    }
}
