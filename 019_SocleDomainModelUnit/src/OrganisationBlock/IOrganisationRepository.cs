/*
 * Contracts for loading and changing organisations, their member and resource links, and directory
 * data. IOrganisationRepository covers lookups by id, by external id within a project and by root
 * id, plus specification searches and LDAP lookups driven by an LDAPSearch.
 * IOrganizationResourceRepository handles organisation–resource links through plain ids.
 */
using System;
using System.Collections.Generic;
using Seedwork.DomainModel.Specifications;
using Socle.DomainModel.Core.ProjectBlock;
using Seedwork.Infrastructure.LDAP;

namespace Socle.DomainModel.Unit.OrganisationBlock
{
    public interface IOrganisationRepository
    {
        Organisation GetOrganisationById(Int32 organisationId, params String[] dependancies);
        Organisation GetShortOrganisationById(Int32 organisationId);
        Organisation GetOrganisationByExternalId(String organisationExternalId, Int32 projectId, params String[] dependancies);
        IEnumerable<Organisation> SearchOrganisationByRootId(Int32 rootId, params String[] dependancies);
        IEnumerable<Organisation> SearchOrganisation(ISpecification<Organisation> specification, params String[] dependancies);

        LDAPDepartment GetLDAPDepartment(LDAPSearch lDAPSearch);
        LDAPBusinessUnit GetLDAPBusinessUnit(LDAPSearch lDAPSearch);
        LDAPOrganization GetLDAPOrganisation(LDAPSearch lDAPSearch);
        IEnumerable<OrganisationProjectMember> SearchOrganisationProjectMember(ISpecification<OrganisationProjectMember> specification, params String[] dependancies);
        IEnumerable<OrganisationResource> SearchOrganisationResource(ISpecification<OrganisationResource> specification, params String[] dependancies);
        /// <summary>
        /// Returns organisation and resource id pairs in the shape of OrganisationResourceExtension
        /// for the given project member.
        /// </summary>
        IEnumerable<OrganisationResourceExtension> SearchResourceIdFromProjectMemberOrganisation(Int32 projectMemberId);

        Organisation CreateOrganisation();

        void DeleteOrganisation(Organisation organisation);
        void RemoveProjectMemberOrganisation(OrganisationProjectMember projectMemberOrganisation);
    }

    public interface IOrganizationResourceRepository 
    {
        IEnumerable<OrganisationResource> SearchOrganisationResource(Int32 resourceId);
        OrganisationResource Get(Int32 organisationId, Int32 resourceId);

        /// <summary>
        /// Takes ids only, so callers do not need a loaded Organisation or Resource entity to
        /// create a link.
        /// </summary>
        void Add(Int32 organizationId, Int32 resourceId, Int32 assignerId);
    }
}
