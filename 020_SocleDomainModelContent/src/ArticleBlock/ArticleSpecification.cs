/*
 * Turns an ArticleSearch into one article specification. It starts from a TrueSpecification
 * carrying the search's paging and sorting, then combines it with &= with one condition for each
 * filter that is set.
 */
using System;
using System.Linq;

using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Content.ArticleBlock
{
    public static class ArticleSpecification
    {
        public static ISpecification<Article> SearchArticle(ArticleSearch search)
        {
            Specification<Article> specification = new TrueSpecification<Article>(search.CheckProperties());

            if (search.ProjectId.HasValue)
                specification &= new DirectSpecification<Article>(m => m.ProjectId == search.ProjectId);
            if (search.NotificationDestinationId.HasValue)
                specification &= new DirectSpecification<Article>(m => m.NotificationType == "L" && m.NotificationId == search.NotificationDestinationId);
            if (search.NotificationProjectMemberId.HasValue)
                specification &= new DirectSpecification<Article>(m => m.NotificationType == "M" && m.NotificationId == search.NotificationProjectMemberId);
            if (search.ExternalId != null)
                specification &= new DirectSpecification<Article>(m => m.ExternalId == search.ExternalId);
            // Each lambda reads the search object when the specification is evaluated, not when it
            // is built.
            if (search.Match.Any())
                specification &= new DirectSpecification<Article>(m => search.Match.Contains(m.Id));

            return specification;
        }
    }
}
