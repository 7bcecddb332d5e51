using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Socle.DomainModel.Unit.OrganisationBlock;
using Seedwork.DomainModel.Specifications;
using Seedwork.Infrastructure.EF;
using Seedwork.Infrastructure.EF.Extensions;
using Seedwork.Infrastructure.LDAP;
using System;
using System.Data.Entity.Infrastructure;

namespace Socle.Infrastructure.Data.Repositories.Unit
{
    /// <summary>
    /// Use for unit organisation repository.
    /// </summary>
    public class OrganisationRepository : EFRepositoryBase<JaltaRelDbContext>, IOrganisationRepository
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OrganisationRepository" /> class.
        /// </summary>
        public OrganisationRepository(JaltaRelDbContext context)
            : base(context)
        {
        }
        #endregion Constructor

        #region IOrganisationRepository Members

        /// <summary>
        /// Searches the organisation by root id.
        /// </summary>
        /// <param name="rootId">The root id.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public IEnumerable<Organisation> SearchOrganisationByRootId(int rootId, params string[] dependancies)
        {
            // This returns every organisation under the given root, with the requested navigation
            // paths loaded; the query runs when enumerated.
            return this._context.Organisations.Includes(dependancies).Where(o => o.RootId == rootId).AsEnumerable();
        }

        /// <summary>
        /// Gets the organisation by id.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public Organisation GetOrganisationById(int organisationId, params string[] dependancies)
        {
            // This queries the database even when the organisation is already tracked, so that the
            // navigation paths in dependancies can be included.
            return this._context.Organisations.Includes(dependancies).FirstOrDefault(o => o.Id == organisationId);
        }

        /// <summary>
        /// Gets the short organisation by id.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <returns></returns>
        public Organisation GetShortOrganisationById(int organisationId)
        {
            // This is the short form: no navigation paths are included, so related entities are
            // only available through lazy loading, if that is enabled.
            return this._context.Organisations.FirstOrDefault(o => o.Id == organisationId);
        }

        /// <summary>
        /// Gets the organisation by external id.
        /// </summary>
        /// <param name="organisationExternalId">The organisation external id.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public Organisation GetOrganisationByExternalId(string organisationExternalId, int projectId, params string[] dependancies)
        {
            // The external id is matched within one project only, so the same external id may
            // appear under different projects; this returns null when nothing matches.
            return this._context.Organisations.Includes(dependancies).FirstOrDefault(o => o.ExternalId == organisationExternalId && o.ProjectId == projectId);
        }
        /// <summary>
        /// Searches the organisations.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public IEnumerable<Organisation> SearchOrganisation(Seedwork.DomainModel.Specifications.ISpecification<Organisation> specification, params string[] dependancies)
        {
            // The navigation paths are applied before the specification filter; the query is
            // deferred until enumeration.
            return this._context.Organisations.Includes(dependancies).Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// Searches the organisations with a paginated result.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public Seedwork.DomainModel.Specifications.IPageResult<Organisation> PaginateOrganisation(Seedwork.DomainModel.Specifications.ISpecification<Organisation> specification, params string[] dependancies)
        {
            // The specification supplies both the filter and the paging, with the requested
            // relations loaded on each organisation in the page.
            return this._context.Organisations.Includes(dependancies).Where(specification.SatisfiedBy()).Page(specification.PaginedBy());
        }

        /// <summary>
        /// Searches the organisation project member.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public IEnumerable<OrganisationProjectMember> SearchOrganisationProjectMember(Seedwork.DomainModel.Specifications.ISpecification<OrganisationProjectMember> specification, params string[] dependancies)
        {
            // This searches the organisation-to-project-member links, with eager loading of the
            // paths named in dependancies.
            return this._context.OrganisationProjectMembers.Includes(dependancies).Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// Searches the organisation resource.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public IEnumerable<OrganisationResource> SearchOrganisationResource(Seedwork.DomainModel.Specifications.ISpecification<OrganisationResource> specification, params string[] dependancies)
        {
            // The paths in dependancies are eager loaded on each matching organisation resource.
            return this._context.OrganisationResources.Includes(dependancies).Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// Searches the resources assigned through the organisations of a project member.
        /// </summary>
        /// <param name="projectMemberId">The project member identifier.</param>
        /// <returns>an enumerable list of organisation resource extensions</returns>
        public IEnumerable<OrganisationResourceExtension> SearchResourceIdFromProjectMemberOrganisation(int projectMemberId)
        {
            // This calls the stored procedure with the id passed as a parameter. Result columns
            // map to OrganisationResourceExtension properties by name, and the query runs when
            // enumerated.
            return this._context.Database.SqlQuery<OrganisationResourceExtension>("exec dbo.pmGetAssignFromOrg @PMId", new SqlParameter("@PMId", projectMemberId));
        }

        /// <summary>
        /// Creates the organisation.
        /// </summary>
        /// <returns></returns>
        public Organisation CreateOrganisation()
        {
            //Implementation de l'accès aux données
            Organisation item = this._context.Organisations.Create();
            return this._context.Organisations.Add(item);
        }

        /// <summary>
        /// Deletes the organisation.
        /// </summary>
        /// <param name="organisation">The organisation.</param>
        public void DeleteOrganisation(Organisation organisation)
        {
            // The loop walks backwards because each pass removes an item from the same collection;
            // walking forwards would shift the positions and skip entries.
            for (int i = organisation.ProjectMembers.Count() - 1; i >= 0; i--)
            {
                OrganisationProjectMember item = organisation.ProjectMembers.ElementAt(i);
                // The link is detached from the organisation's collection before it is deleted, so
                // the navigation collection no longer refers to a deleted entity.
                organisation.ProjectMembers.Remove(item);
                RemoveProjectMemberOrganisation(item);
            }
            // The organisation itself is marked deleted last, after all its member links are
            // queued for deletion; everything is applied when changes are saved.
            _context.Organisations.Remove(organisation);
        }

        /// <summary>
        /// Removes the member organisation.
        /// </summary>
        /// <param name="projectMemberOrganisation">The project member organisation.</param>
        public void RemoveProjectMemberOrganisation(OrganisationProjectMember projectMemberOrganisation)
        {
            _context.OrganisationProjectMembers.Remove(projectMemberOrganisation);
        }
        /// <summary>
        /// This copies the search settings into connector parameters. AuthType, IsSslACtive, Port
        /// and ProtocolVersion are nullable, and .Value throws if any of them is unset.
        /// </summary>
        private LDAPConnectorParameter CreateLDAPConnectorParameter(LDAPSearch lDAPSearch)
        {
            // AuthType is cast straight to the System.DirectoryServices.Protocols enum, so the
            // stored number has to be a value of that enum.
            return new LDAPConnectorParameter
            {
                AccountUid = lDAPSearch.AccountUid
                , AccountOu = lDAPSearch.AccountOu
                , AccountO = lDAPSearch.OrganisationName
                , AccountPwd = lDAPSearch.AccountPwd
                , AuthType = (System.DirectoryServices.Protocols.AuthType)lDAPSearch.AuthType.Value
                , IsSslACtive = lDAPSearch.IsSslACtive.Value
                , Path = lDAPSearch.Path
                , Port = lDAPSearch.Port.Value
                , ProtocolVersion = lDAPSearch.ProtocolVersion.Value
            };
        }
        /// <summary>
        /// This reads one department of a business unit from the directory.
        /// </summary>
        public LDAPDepartment GetLDAPDepartment(LDAPSearch lDAPSearch)
        {
            // The connector is disposed on leaving the block, so each call opens and closes its
            // own directory connection.
            using (LDAPConnector lDAPConnector = new LDAPConnector(this.CreateLDAPConnectorParameter(lDAPSearch)))
            {
                return lDAPConnector.GetDepartment(lDAPSearch.BusinessUnitName, lDAPSearch.DepartmentNumber);
            }
        }
        /// <summary>
        /// This reads a business unit from the directory. Departments are loaded only when
        /// LoadDepartments is true; an unset value counts as false.
        /// </summary>
        public LDAPBusinessUnit GetLDAPBusinessUnit(LDAPSearch lDAPSearch)
        {
            using (LDAPConnector lDAPConnector = new LDAPConnector(this.CreateLDAPConnectorParameter(lDAPSearch)))
            {
                return lDAPConnector.GetBusinessUnit(lDAPSearch.BusinessUnitName, lDAPSearch.LoadDepartments.GetValueOrDefault());
            }
        }
        /// <summary>
        /// This reads the organisation from the directory. An unset LoadDepartments is treated as
        /// false, so departments are skipped unless they are explicitly requested.
        /// </summary>
        public LDAPOrganization GetLDAPOrganisation(LDAPSearch lDAPSearch)
        {
            using (LDAPConnector lDAPConnector = new LDAPConnector(this.CreateLDAPConnectorParameter(lDAPSearch)))
            {
                return lDAPConnector.GetOrganization(lDAPSearch.LoadDepartments.GetValueOrDefault());
            }
        }
        #endregion
    }
}
