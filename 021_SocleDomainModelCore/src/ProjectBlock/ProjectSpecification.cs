/*
 * Turns a ProjectSearch into one specification that ANDs its set filters and carries the search's
 * paging and sorting.
 */
using System;
using System.Linq;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Core.ProjectBlock
{
    public static class ProjectSpecification
    {
        public static ISpecification<Project> SearchProject(ProjectSearch search)
        {
            Specification<Project> options = new TrueSpecification<Project>(search.CheckProperties());
            if (search.Domain != null)
                options &= new DirectSpecification<Project>(m => m.Domain.Contains(search.Domain));
            if (search.OwnerId.HasValue)
                options &= new DirectSpecification<Project>(m => m.OwnerId == search.OwnerId);
            if (search.Match != null && search.Match.Any())
                options &= new DirectSpecification<Project>(m => search.Match.Contains(m.Id));
            return options;
        }
    }
}
