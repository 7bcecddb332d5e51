/*
 * Turns an AppConfigurationSearch into a query specification. It starts from an always-true root
 * carrying the search's paging and sorting options, then ANDs one filter for each criterion that
 * is set.
 */
using Seedwork.DomainModel.Specifications;
using System;
using System.Linq;

namespace Socle.DomainModel.Structure.AppConfigurationBlock
{
    public static class AppConfigurationSpecification {

        public static ISpecification<AppConfiguration> SearchAppConfiguration(AppConfigurationSearch search) {
            Specification<AppConfiguration> specification = new TrueSpecification<AppConfiguration>(search.CheckProperties());
            if (search.Code != null) {
                specification = specification & new DirectSpecification<AppConfiguration>(m => m.Code == search.Code);
            }
            if (search.ProjectId.HasValue) {
                specification = specification & new DirectSpecification<AppConfiguration>(m => m.ProjectId == search.ProjectId.Value);
            }

            // An empty Match list adds no id filter, so it means any id rather than none.
            if (search.Match.Any()) {
                specification = specification & new DirectSpecification<AppConfiguration>(m => search.Match.Contains(m.Id));
            }

            return specification;
        }

    }
}
