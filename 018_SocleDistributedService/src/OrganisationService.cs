/*
 * Publishes the organisation contract by relaying each call to an IOrganisationService
 * implementation resolved from the child Unity container during construction. The static
 * constructor sets the log4net Logger once for the type. The instance constructor runs the base
 * constructor and then resolves the inner service. Every public method passes a method group plus
 * its arguments to the inherited InvokeService. Arguments and results cross unchanged: no method
 * here checks, converts or caches them, so null DTOs and any id values reach the inner service as
 * given.
 */
using log4net;
using Unity;
using Socle.Contract.OrganisationBlock;
using System.Collections.Generic;
using System.ServiceModel;
using System;

namespace Socle.DistributedService
{
    public class OrganisationService : AbstractDistributedService, IOrganisationService
    {
        /// <summary>
        /// Shared by every forwarding method and never reassigned after the constructor; readonly
        /// keeps it that way.
        /// </summary>
        private readonly IOrganisationService _organisationService;

        static OrganisationService()
        {
            Logger = LogManager.GetLogger(typeof(OrganisationService));
        }

        public OrganisationService()
            : base()
        {
            // Resolution happens per instance, so each OrganisationService gets whatever instance
            // the container's registration for IOrganisationService yields.
            _organisationService = _childContainer.Resolve<IOrganisationService>();
        }

        public OrganisationDTO GetOrganisationByRootId(int rootId)
        {
            return InvokeService<int, OrganisationDTO>(_organisationService.GetOrganisationByRootId, rootId);
        }

        public OrganisationDTO GetOrganisationById(int organisationId)
        {
            return InvokeService<int, OrganisationDTO>(_organisationService.GetOrganisationById, organisationId);
        }

        public ShortOrganisationDTO GetShortOrganisationById(int organisationId)
        {
            return InvokeService<int, ShortOrganisationDTO>(_organisationService.GetShortOrganisationById, organisationId);
        }

        public OrganisationDTO GetOrganisationByExternalId(string externalId, int projectId)
        {
            // Type arguments follow parameter order, here string then int, with OrganisationDTO
            // last as the result type, matching the inner GetOrganisationByExternalId signature.
            return InvokeService<string, int, OrganisationDTO>(_organisationService.GetOrganisationByExternalId, externalId, projectId);
        }

        public OrganisationDTO GetOrganisationFromLDAP(LDAPSearchDTO searchDTO)
        {
            return InvokeService<LDAPSearchDTO, OrganisationDTO>(_organisationService.GetOrganisationFromLDAP, searchDTO);
        }

        public List<ShortOrganisationDTO> SearchOrganisation(OrganisationSearchDTO organisationSearchDTO)
        {
            return InvokeService<OrganisationSearchDTO, List<ShortOrganisationDTO>>(_organisationService.SearchOrganisation, organisationSearchDTO);
        }

        public List<OrganisationProjectMemberDTO> SearchProjectMemberOrganisation(OrganisationProjectMemberSearchDTO projectMemberOrganisationSearchDTO)
        {
            return InvokeService<OrganisationProjectMemberSearchDTO, List<OrganisationProjectMemberDTO>>(_organisationService.SearchProjectMemberOrganisation, projectMemberOrganisationSearchDTO);
        }

        public List<OrganisationResourceDTO> SearchOrganisationResource(OrganisationResourceSearchDTO resourceOrganisationSearchDTO)
        {
            return InvokeService<OrganisationResourceSearchDTO, List<OrganisationResourceDTO>>(_organisationService.SearchOrganisationResource, resourceOrganisationSearchDTO);
        }

        public int BulkImportOrganisation(OrganisationDTO organisationDTO)
        {
            // The int produced by the inner BulkImportOrganisation is returned as is.
            return InvokeService<OrganisationDTO, int>(_organisationService.BulkImportOrganisation, organisationDTO);
        }

        public OrganisationDTO CreateOrganisation(ShortOrganisationDTO organisationDTO, int memberId)
        {
            return InvokeService<ShortOrganisationDTO, int, OrganisationDTO>(_organisationService.CreateOrganisation, organisationDTO, memberId);
        }

        public OrganisationDTO CreateOrganisationByProjectMemberId(ShortOrganisationDTO organisationDTO, int projectMemberId)
        {
            // Same shape as CreateOrganisation; only the inner method differs, so the second int
            // is passed on as a project member id rather than a member id.
            return InvokeService<ShortOrganisationDTO, int, OrganisationDTO>(_organisationService.CreateOrganisationByProjectMemberId, organisationDTO, projectMemberId);
        }

        public void AddResource(int organisationId, int resourceId, DateTime? openingDate, DateTime? closingDate, DateTime? desiredEndDate)
        {
            // Five type arguments and no result type select a void overload; the three nullable
            // dates may be null and are forwarded without defaulting.
            InvokeService<int, int, DateTime?, DateTime?, DateTime?>(_organisationService.AddResource, organisationId, resourceId, openingDate, closingDate, desiredEndDate);
        }

        public void UpdateOrganisation(ShortOrganisationDTO organisationDTO)
        {
            InvokeService<ShortOrganisationDTO>(_organisationService.UpdateOrganisation, organisationDTO);
        }

        public void DeleteOrganisation(int organisationId)
        {
            InvokeService<int>(_organisationService.DeleteOrganisation, organisationId);
        }

        public OrganisationDTO AddSubOrganisation(int organisationId, ShortOrganisationDTO subOrganisationDTO, int memberId)
        {
            // Four type arguments: the organisation id, the sub-organisation DTO and the member
            // id, followed by OrganisationDTO as the returned type.
            return InvokeService<int, ShortOrganisationDTO, int, OrganisationDTO>(_organisationService.AddSubOrganisation, organisationId, subOrganisationDTO, memberId);
        }

        public void EnableOrganisation(int organisationId)
        {
            InvokeService<int>(_organisationService.EnableOrganisation, organisationId);
        }

        public void DisableOrganisation(int organisationId)
        {
            // Enable and disable are separate inner calls. Nothing here tracks the current state,
            // so repeated calls all reach the inner service.
            InvokeService<int>(_organisationService.DisableOrganisation, organisationId);
        }

        public OrganisationDTO RebaseOrganisation(int organisationId, int newParentOrganisationId)
        {
            return InvokeService<int, int, OrganisationDTO>(_organisationService.RebaseOrganisation, organisationId, newParentOrganisationId);
        }

        public OrganisationProjectMemberDTO AddMember(int organisationId, int memberId, int role)
        {
            // The role travels as a plain int with no range check here.
            return InvokeService<int, int, int, OrganisationProjectMemberDTO>(_organisationService.AddMember, organisationId, memberId, role);
        }

        public void RemoveMember(int organisationId, int memberId)
        {
            InvokeService<int, int>(_organisationService.RemoveMember, organisationId, memberId);
        }

        public void RemoveResource(int organisationId, int resourceId)
        {
            InvokeService<int, int>(_organisationService.RemoveResource, organisationId, resourceId);
        }

        public void UpdateRole(int organisationId, int projectMemberId, int role)
        {
            // Unlike RemoveMember, the second argument is forwarded as a project member id, in the
            // order organisation, project member, role.
            InvokeService<int, int, int>(_organisationService.UpdateRole, organisationId, projectMemberId, role);
        }
    }
}
