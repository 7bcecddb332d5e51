/*
 * Builds the competency search specification from an always-true root carrying the search's paging
 * and sorting options. It is narrowed by project, by the Match id list and by external id when
 * each is given.
 */
using Seedwork.DomainModel.Specifications;
using System;
using System.Linq;

namespace Socle.DomainModel.Structure.CompetencyBlock
{
    /// <summary>
    /// Spécification de compétence
    /// </summary>
    public static class CompetencySpecification
    {
        public static ISpecification<Competency> SearchCompetency(CompetencySearch search)
        {
            Specification<Competency> specification = new TrueSpecification<Competency>(search.CheckProperties());

            if (search.ProjectId != null)
            {
                specification = specification & new DirectSpecification<Competency>(m => m.ProjectId == search.ProjectId);
            }

            if (search.Match.Any())
            {
                specification = specification & new DirectSpecification<Competency>(m => search.Match.Contains(m.Id));
            }

            // Empty or whitespace-only external ids are ignored, so "  " adds no filter instead of
            // matching blank values.
            if (!String.IsNullOrWhiteSpace(search.ExternalId))
            {
                specification = specification & new DirectSpecification<Competency>(m => m.ExternalId == search.ExternalId);
            }

            return specification;
        }
    }
}
