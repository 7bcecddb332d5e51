/*
 * Turns a search object into a composable query predicate for each destination type. Each method
 * first runs CheckProperties on the search, starts from a specification that matches everything,
 * then ANDs in one condition for each criterion that is present. An empty search therefore matches
 * every row of that type. The lambdas capture the search object itself, so its values are read
 * when the predicate is evaluated, not when it is built.
 */
using System;
using System.Linq;
using Seedwork.DomainModel.Specifications;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Unit.DestinationBlock
{
    public static class DestinationSpecification
    {

        public static ISpecification<Destination> SearchDestination(DestinationSearch search)
        {
            // CheckProperties runs first and sets a default sort name on the search itself, and
            // its return value is that same search object.
            Specification<Destination> specification = new TrueSpecification<Destination>(search.CheckProperties());

            if (search.DestinationId.HasValue)
            {
                specification &= new DirectSpecification<Destination>(m => m.Id == search.DestinationId.Value);
            }

            if (search.AuthorId.HasValue)
            {
                specification &= new DirectSpecification<Destination>(m => m.AuthorId == search.AuthorId.Value);
            }

            // ExternalId is a string, so a criterion counts as present when it is not null, rather
            // than through HasValue.
            if (search.ExternalId != null)
            {
                specification &= new DirectSpecification<Destination>(m => m.ExternalId == search.ExternalId);
            }

            // m.ProjectId is nullable, so destinations without a project never match a ProjectId
            // filter.
            if (search.ProjectId.HasValue)
            {
                specification &= new DirectSpecification<Destination>(m => m.ProjectId == search.ProjectId.Value);
            }

            // Keeps a destination when any of its member links has the given project member id.
            // Destinations with no member links never match.
            if (search.ProjectMemberId.HasValue)
            {
                specification &= new DirectSpecification<Destination>(m => m.ProjectMembers.Any(pm => pm.ProjectMemberId == search.ProjectMemberId.Value));
            }

            if (search.Match.Any())
            {
                // Contains on the captured list becomes the id filter. The list is read at
                // evaluation time, so ids added to search.Match after this point widen the filter.
                // If the list was empty when the specification was built, no id filter exists at
                // all.
                specification &= new DirectSpecification<Destination>(m => search.Match.Contains(m.Id));
            }

            return specification;
        }

        /// <summary>
        /// Applies the same criteria, in the same order as SearchDestination, to SysDestination.
        /// ResourceId is not used here.
        /// </summary>
        public static ISpecification<SysDestination> SearchSysDestination(DestinationSearch search)
        {
            Specification<SysDestination> specification = new TrueSpecification<SysDestination>(search.CheckProperties());

            if (search.DestinationId.HasValue)
            {
                specification &= new DirectSpecification<SysDestination>(m => m.Id == search.DestinationId.Value);
            }

            if (search.AuthorId.HasValue)
            {
                specification &= new DirectSpecification<SysDestination>(m => m.AuthorId == search.AuthorId.Value);
            }

            if (search.ExternalId != null)
            {
                specification &= new DirectSpecification<SysDestination>(m => m.ExternalId == search.ExternalId);
            }

            if (search.ProjectId.HasValue)
            {
                specification &= new DirectSpecification<SysDestination>(m => m.ProjectId == search.ProjectId.Value);
            }

            if (search.ProjectMemberId.HasValue)
            {
                specification &= new DirectSpecification<SysDestination>(m => m.ProjectMembers.Any(pm => pm.ProjectMemberId == search.ProjectMemberId.Value));
            }

            if (search.Match.Any())
            {
                specification &= new DirectSpecification<SysDestination>(m => search.Match.Contains(m.Id));
            }

            return specification;
        }

        /// <summary>
        /// Adds a ResourceId filter on top of the shared criteria, matching destinations that have
        /// any link to that resource.
        /// </summary>
        public static ISpecification<AudDestination> SearchAudDestination(DestinationSearch search)
        {
            Specification<AudDestination> specification = new TrueSpecification<AudDestination>(search.CheckProperties());

            if (search.DestinationId.HasValue)
            {
                specification &= new DirectSpecification<AudDestination>(m => m.Id == search.DestinationId.Value);
            }

            if (search.AuthorId.HasValue)
            {
                specification &= new DirectSpecification<AudDestination>(m => m.AuthorId == search.AuthorId.Value);
            }

            if (search.ExternalId != null)
            {
                specification &= new DirectSpecification<AudDestination>(m => m.ExternalId == search.ExternalId);
            }

            if (search.ProjectId.HasValue)
            {
                specification &= new DirectSpecification<AudDestination>(m => m.ProjectId == search.ProjectId.Value);
            }

            if (search.ProjectMemberId.HasValue)
            {
                specification &= new DirectSpecification<AudDestination>(m => m.ProjectMembers.Any(pm => pm.ProjectMemberId == search.ProjectMemberId.Value));
            }

            if (search.ResourceId.HasValue)
            {
                specification &= new DirectSpecification<AudDestination>(m => m.Resources.Any(pm => pm.ResourceId == search.ResourceId.Value));
            }

            if (search.Match.Any())
            {
                specification &= new DirectSpecification<AudDestination>(m => search.Match.Contains(m.Id));
            }

            return specification;
        }

        /// <summary>
        /// Builds the filter for resource links. AudDestinationId matches the link's own
        /// destination, but the member and resource criteria test the parent destination. So if
        /// destination 5 links resources 10 and 11, searching for resource 10 returns both of its
        /// links.
        /// </summary>
        public static ISpecification<AudDestinationResource> SearchAudDestinationResource(AudDestinationResourceSearch search)
        {
            Specification<AudDestinationResource> specification = new TrueSpecification<AudDestinationResource>(search.CheckProperties());

            if (search.AudDestinationId.HasValue)
            {
                specification &= new DirectSpecification<AudDestinationResource>(m => m.AudDestinationId == search.AudDestinationId.Value);
            }
            if (search.ProjectMemberId.HasValue)
            {
                specification &= new DirectSpecification<AudDestinationResource>(m => m.AudDestination.ProjectMembers.Any(pm => pm.ProjectMemberId == search.ProjectMemberId.Value));
            }
            if (search.ResourceId.HasValue)
            {
                specification &= new DirectSpecification<AudDestinationResource>(m => m.AudDestination.Resources.Any(r => r.ResourceId == search.ResourceId.Value));
            }

            return specification;
        }
    }
}
