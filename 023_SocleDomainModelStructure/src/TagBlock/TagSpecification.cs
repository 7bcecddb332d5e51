/*
 * Builds tag search specifications, one method per tag type, so each typed repository search gets
 * a matching specification. Every method starts from an always-true root carrying the TagSearch's
 * paging and sorting options, then ANDs filters for external id, project and the Match id list,
 * each only when set.
 */
using Seedwork.DomainModel.Specifications;
using System.Linq;

namespace Socle.DomainModel.Structure.TagBlock
{
    public static class TagSpecification
    {

        public static ISpecification<Tag> SearchTag(TagSearch search)
        {
            // CheckProperties fills the default sort name and returns the same search object, so
            // this one call both changes search and passes it to the root.
            Specification<Tag> specification = new TrueSpecification<Tag>(search.CheckProperties());
            // Only null skips this filter; unlike competency search, blank strings still add it.
            if (search.ExternalId != null)
            {
                // The lambda captures search itself, so changing the search before the filter is
                // evaluated changes what it compares against.
                specification = specification & new DirectSpecification<Tag>(m => m.ExternalId == search.ExternalId);
            }

            if (search.ProjectId.HasValue)
            {
                specification = specification & new DirectSpecification<Tag>(m => m.ProjectId == search.ProjectId);
            }
            if (search.Match.Any())
            {
                // ProjectId 3 and Match [5, 9] yield true AND ProjectId == 3 AND Id in {5, 9}; an
                // empty Match adds nothing.
                specification = specification & new DirectSpecification<Tag>(m => search.Match.Contains(m.Id));
            }
            return specification;
        }

        public static ISpecification<SysTag> SearchSysTag(TagSearch search)
        {
            // Same filters as SearchTag, typed for SysTag so the result fits SearchSysTag and
            // PaginateSysTag.
            Specification<SysTag> specification = new TrueSpecification<SysTag>(search.CheckProperties());
            if (search.ExternalId != null)
            {
                specification = specification & new DirectSpecification<SysTag>(m => m.ExternalId == search.ExternalId);
            }

            if (search.ProjectId.HasValue)
            {
                specification = specification & new DirectSpecification<SysTag>(m => m.ProjectId == search.ProjectId);
            }
            if (search.Match.Any())
            {
                specification = specification & new DirectSpecification<SysTag>(m => search.Match.Contains(m.Id));
            }
            return specification;
        }

        public static ISpecification<CtgTag> SearchCtgTag(TagSearch search)
        {
            // Same filters again for CtgTag; parent and child links are not part of the search.
            Specification<CtgTag> specification = new TrueSpecification<CtgTag>(search.CheckProperties());
            if (search.ExternalId != null)
            {
                specification = specification & new DirectSpecification<CtgTag>(m => m.ExternalId == search.ExternalId);
            }

            if (search.ProjectId.HasValue)
            {
                specification = specification & new DirectSpecification<CtgTag>(m => m.ProjectId == search.ProjectId);
            }
            if (search.Match.Any())
            {
                specification = specification & new DirectSpecification<CtgTag>(m => search.Match.Contains(m.Id));
            }
            return specification;
        }

        public static ISpecification<KeywordTag> SearchKeywordTag(TagSearch search)
        {
            // Same filters for KeywordTag; a change to one of these four methods must be copied to
            // the other three to keep them matching.
            Specification<KeywordTag> specification = new TrueSpecification<KeywordTag>(search.CheckProperties());
            if (search.ExternalId != null)
            {
                specification = specification & new DirectSpecification<KeywordTag>(m => m.ExternalId == search.ExternalId);
            }

            if (search.ProjectId.HasValue)
            {
                specification = specification & new DirectSpecification<KeywordTag>(m => m.ProjectId == search.ProjectId);
            }
            if (search.Match.Any())
            {
                specification = specification & new DirectSpecification<KeywordTag>(m => search.Match.Contains(m.Id));
            }
            return specification;
        }

    }
}
