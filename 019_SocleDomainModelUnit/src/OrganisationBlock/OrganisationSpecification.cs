/*
 * Turns the search objects into query specifications. Each builder starts from a TrueSpecification
 * that receives the search after CheckProperties has defaulted its sort field. It then ANDs one
 * DirectSpecification for each filter that is set, so unset filters add no condition. The lambdas
 * capture the search object, so its values are read when the expression is evaluated.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Unit.OrganisationBlock
{
    public static class OrganisationSpecification
    {
        public static ISpecification<Organisation> SearchOrganisation(OrganisationSearch search)
        {
            Specification<Organisation> specification = new TrueSpecification<Organisation>(search.CheckProperties());

            if (search.ProjectId != null)
            {
                specification &= new DirectSpecification<Organisation>(m => m.ProjectId == search.ProjectId.Value);
            }

            if (search.ExternalId != null)
            {
                specification &= new DirectSpecification<Organisation>(m => m.ExternalId == search.ExternalId);
            }

            // Keeps organisations that have at least one member link for the given project member.
            if (search.ProjectMemberId != null)
            {
                specification &= new DirectSpecification<Organisation>(m => m.ProjectMembers.Any(pm => pm.ProjectMemberId == search.ProjectMemberId.Value));
            }

            if (search.RootId != null)
            {
                specification &= new DirectSpecification<Organisation>(m => m.RootId == search.RootId.Value);
            }

            if (search.Label != null)
            {
                // The label filter is a comma-separated list of exact labels with no trimming:
                // "North,South" matches either label, while "North, South" looks for " South" with
                // its leading space.
                string[] labels = search.Label.Split(',');
                specification &= new DirectSpecification<Organisation>(m => labels.Contains(m.Label));
            }

            // OrganisationIds and Match are separate conditions joined with AND, so when both are
            // filled an organisation must appear in both lists.
            if (search.OrganisationIds.Any())
            {
                specification &= new DirectSpecification<Organisation>(m => search.OrganisationIds.Contains(m.Id));
            }

            if (search.Match.Any())
            {
                specification &= new DirectSpecification<Organisation>(m => search.Match.Contains(m.Id));
            }

            if (search.ResourceId != null)
            {
                specification &= new DirectSpecification<Organisation>(m => m.Resources.Any(r => r.ResourceId == search.ResourceId.Value));
            }

            // Compares against the stored flag, so with Disabled false an organisation whose flag
            // is null does not match.
            if (search.Disabled != null)
            {
                specification &= new DirectSpecification<Organisation>(m => m.Disabled == search.Disabled.Value);
            }

            return specification;
        }

        public static ISpecification<OrganisationProjectMember> SearchProjectMemberOrganisation(OrganisationProjectMemberSearch search)
        {
            Specification<OrganisationProjectMember> specification = new TrueSpecification<OrganisationProjectMember>(search.CheckProperties());

            // OrganisationIds must not be null here, as Any is called on it directly; the link's
            // OrganisationId is read through Value.
            if (search.OrganisationIds.Any())
            {
                specification &= new DirectSpecification<OrganisationProjectMember>(m => search.OrganisationIds.Contains(m.OrganisationId.Value));
            }

            if (search.ProjectMemberId != null)
            {
                specification &= new DirectSpecification<OrganisationProjectMember>(m => search.ProjectMemberId == m.ProjectMemberId);
            }

            return specification;
        }

        public static ISpecification<OrganisationResource> SearchResourceOrganisation(OrganisationResourceSearch search)
        {
            Specification<OrganisationResource> specification = new TrueSpecification<OrganisationResource>(search.CheckProperties());

            if (search.OrganisationId != null)
            {
                specification &= new DirectSpecification<OrganisationResource>(m => m.OrganisationId == search.OrganisationId.Value);
            }

            if (search.ProjectMemberId != null)
            {
                // Keeps resource links whose organisation has the given project member assigned,
                // which lists the resources reachable through that member's organisations.
                specification &= new DirectSpecification<OrganisationResource>(m => m.Organisation.ProjectMembers.Any(pm => pm.ProjectMemberId == search.ProjectMemberId.Value));
            }

            if (search.ResourceId != null)
            {
                // This keeps only the resource links to this resource.
                specification &= new DirectSpecification<OrganisationResource>(m => m.ResourceId == search.ResourceId.Value);
            }

            return specification;
        }
    }
}
