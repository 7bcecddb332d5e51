/*
 * Converts a FeatureSearch into a specification from an always-true root carrying the search's
 * paging and sorting options. Filters for code, project and the id list are ANDed on when they are
 * set.
 */
using Seedwork.DomainModel.Specifications;
using System.Linq;

namespace Socle.DomainModel.Structure.FeatureBlock
{
    public static class FeatureSpecification
    {
        public static ISpecification<Feature> SearchFeature(FeatureSearch search)
        {
            Specification<Feature> specification = new TrueSpecification<Feature>(search.CheckProperties());

            if (search.Code != null)
            {
                // Code matches as a substring, so a search for "EXP" also returns features coded
                // "EXPORT".
                specification = specification & new DirectSpecification<Feature>(m => m.Code.Contains(search.Code));
            }

            if (search.ProjectId > 0)
            {
                specification = specification & new DirectSpecification<Feature>(m => m.ProjectId.Equals(search.ProjectId));
            }

            if (search.Match.Any())
            {
                specification = specification & new DirectSpecification<Feature>(m => search.Match.Contains(m.Id));
            }


            return specification;
        }
    }
}
