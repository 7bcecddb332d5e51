/*
 * Builds a resource specification from a ResourceSearch. It starts from a TrueSpecification
 * holding paging and sorting, then combines it with &= with a condition for project, external id
 * and id list when each is set.
 */
using System;
using System.Linq;

using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Content.ResourceBlock
{
    public static class ResourceSpecification
    {
        public static ISpecification<Resource> SearchResource(ResourceSearch search)
        {
            Specification<Resource> specification = new TrueSpecification<Resource>(search.CheckProperties());

            if (search.ProjectId.HasValue)
                specification &= new DirectSpecification<Resource>(m => m.ProjectId == search.ProjectId);
            if (search.ExternalId != null)
                specification &= new DirectSpecification<Resource>(m => m.ExternalId == search.ExternalId);
            // An empty Match list adds no condition instead of matching nothing.
            if (search.Match.Any())
                specification &= new DirectSpecification<Resource>(m => search.Match.Contains(m.Id));

            return specification;
        }
    }
}
