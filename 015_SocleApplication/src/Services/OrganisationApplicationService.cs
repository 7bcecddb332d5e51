/*
 * Turns DTO requests into reads and writes on organisation aggregates. Each method checks its
 * arguments, loads entities through the repositories and throws a "DATA_NOT_FOUND" business error
 * when a lookup returns null. Write methods then validate through the entity or the domain
 * service, change the entity and commit through the shared unit of work. Results are mapped back
 * through the adapter. The bulk import walks the supplied DTO tree twice inside one transaction:
 * first it creates, re-enables or rebases every supplied descendant, then it disables stored
 * external descendants that are missing from the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seedwork.CrossCutting.Extensions;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Specifications;
using Seedwork.Infrastructure.Data;
using Socle.Application.Adapters;
using Socle.Contract.OrganisationBlock;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Unit.DestinationBlock;
using Socle.DomainModel.Unit.OrganisationBlock;
using Seedwork.Infrastructure.LDAP;

namespace Socle.Application.Services
{
    /// <summary>
    /// Application-level implementation of IOrganisationService. Its instance state is limited to
    /// the injected collaborators, and the unit of work is the single point where changes from
    /// every repository are persisted.
    /// </summary>
    public class OrganisationApplicationService : IOrganisationService
    {
        private readonly IDestinationRepository _destinationRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IResourceRepository _resourceRepository;
        private readonly IOrganisationRepository _organisationRepository;
        private readonly OrganisationAdapter _organisationAdapter;
        private readonly OrganisationDomainService _organisationDomainService;
        /// <summary>
        /// Every write path ends with Commit on this instance. Only BulkImportOrganisation,
        /// CreateOrganisation and CreateOrganisationByProjectMemberId wrap their work in
        /// BeginTransaction and CommitTransaction.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;

        public OrganisationApplicationService(IDestinationRepository destinationRepository, IProjectRepository projectRepository, IResourceRepository resourceRepository, IOrganisationRepository organisationRepository, OrganisationAdapter organisationAdapter, OrganisationDomainService organisationDomainService, IUnitOfWork unitOfWork)
        {
            _destinationRepository = destinationRepository;
            _projectRepository = projectRepository;
            _resourceRepository = resourceRepository;
            _organisationRepository = organisationRepository;
            _organisationAdapter = organisationAdapter;
            _organisationDomainService = organisationDomainService;
            _unitOfWork = unitOfWork;
        }

        public OrganisationDTO GetOrganisationByRootId(int rootId)
        {
            // Passes an empty name array, where GetOrganisationById passes Descendants,
            // ProjectMembers and Resources. The single result is handed to the same DTO mapper.
            var organisations = _organisationRepository.SearchOrganisationByRootId(rootId, new string[] { });
            organisations.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", rootId);

            return _organisationAdapter.CreateOrganisationDTO(organisations);
        }

        public OrganisationDTO GetOrganisationById(int organisationId)
        {
            var organisation = _organisationRepository.GetOrganisationById(organisationId, new[] { "Descendants", "ProjectMembers", "Resources" });
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);

            return _organisationAdapter.CreateOrganisationDTO(organisation);
        }

        public ShortOrganisationDTO GetShortOrganisationById(int organisationId)
        {
            var organisation = _organisationRepository.GetShortOrganisationById(organisationId);
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);
            
            return _organisationAdapter.CreateShortOrganisationDTO(organisation);
        }

        public OrganisationDTO GetOrganisationByExternalId(string externalId, int projectId)
        {
            externalId = externalId.TrimOrNull();
            // Trimming happens before the null check, so the repository is queried with the
            // trimmed value. A null id is reported as an argument error, not as a not-found
            // business error.
            externalId.ThrowArgumentExceptionIfNull("externalId");

            var organisation = _organisationRepository.GetOrganisationByExternalId(externalId.TrimOrNull(), projectId, new [] { "Descendants", "ProjectMembers", "Resources" });
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", externalId, projectId);

            return _organisationAdapter.CreateOrganisationDTO(organisation);
        }

        public OrganisationDTO GetOrganisationFromLDAP(LDAPSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var ldapSearch = _organisationAdapter.CreateLDAPSearch(searchDTO);
            // Validation errors on the search object abort before any LDAP lookup is made.
            ldapSearch.Validate().ThrowBusinessExceptionIfError();

            LDAPOrganization organization;
            // The lookup level is chosen by which optional fields are null. No business unit and
            // no department means organisation level. A business unit with no department means
            // business-unit level. Any department number goes to the department lookup below,
            // whether or not a business unit name is set. For example, OrganisationName "A",
            // BusinessUnitName "B" and DepartmentNumber null skip this branch and take the next
            // one.
            if (ldapSearch.BusinessUnitName == null && ldapSearch.DepartmentNumber == null)
            {
                organization = _organisationRepository.GetLDAPOrganisation(ldapSearch);
                organization.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "LDAPOrganization", ldapSearch.OrganisationName);

                // ProjectId.Value throws InvalidOperationException if ProjectId is null, so this
                // path relies on the search carrying a project id.
                return _organisationAdapter.CreateOrganisationDTO(organization, ldapSearch.ProjectId.Value);
            }

            LDAPBusinessUnit businessUnit;
            if (ldapSearch.DepartmentNumber == null)
            {
                businessUnit = _organisationRepository.GetLDAPBusinessUnit(ldapSearch);
                businessUnit.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "LDAPBusinessUnit", ldapSearch.OrganisationName, ldapSearch.BusinessUnitName);

                return _organisationAdapter.CreateOrganisationDTO(businessUnit, ldapSearch.ProjectId.Value);
            }

            // Reached only when DepartmentNumber is set. The not-found error reports all three
            // names, including a possibly null business unit name.
            LDAPDepartment department = _organisationRepository.GetLDAPDepartment(ldapSearch);
            department.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "LDAPDepartment", ldapSearch.OrganisationName, ldapSearch.BusinessUnitName, ldapSearch.DepartmentNumber);

            return _organisationAdapter.CreateOrganisationDTO(department, ldapSearch.ProjectId.Value);
        }

        public List<ShortOrganisationDTO> SearchOrganisation(OrganisationSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            // The adapter converts the DTO into a search object, and the specification built from
            // it is what filters in the repository. An empty match yields an empty list, not an
            // error.
            var specification = OrganisationSpecification.SearchOrganisation(_organisationAdapter.CreateOrganisationSearch(searchDTO));
            return _organisationRepository.SearchOrganisation(specification, new string[] { }).Select(m => _organisationAdapter.CreateShortOrganisationDTO(m)).ToList();
        }

        public List<OrganisationProjectMemberDTO> SearchProjectMemberOrganisation(OrganisationProjectMemberSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");
            // Unlike the other searches, this one also requires the id list to be non-null before
            // the specification is built.
            searchDTO.OrganizationIds.ThrowArgumentExceptionIfNull("OrganizationIds");

            var specification = OrganisationSpecification.SearchProjectMemberOrganisation(_organisationAdapter.CreateProjectMemberOrganisationSearch(searchDTO));
            return _organisationRepository.SearchOrganisationProjectMember(specification, new string[] { }).Select(m => _organisationAdapter.CreateOrganisationProjectMemberDTO(m)).ToList();
        }

        public List<OrganisationResourceDTO> SearchOrganisationResource(OrganisationResourceSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var specification = OrganisationSpecification.SearchResourceOrganisation(_organisationAdapter.CreateResourceOrganisationSearch(searchDTO));
            return _organisationRepository.SearchOrganisationResource(specification, new string[] { }).Select(m => _organisationAdapter.CreateOrganisationResourceDTO(m)).ToList();
        }

        public int BulkImportOrganisation(OrganisationDTO rootDTO)
        {
            rootDTO.ThrowArgumentExceptionIfNull("rootDTO");
            rootDTO.ExternalId.ThrowArgumentExceptionIfNull("ExternalId");
            rootDTO.ProjectId.ThrowArgumentExceptionIfNull("ProjectId");

            // The transaction is opened before the first read, so both commits in this method and
            // those inside the recursive helpers belong to it.
            _unitOfWork.BeginTransaction();

            // On recupere l'organisation racine en base  grace a sa cle externe (par projet) ...
            var ancestor = _organisationRepository.GetOrganisationByExternalId(rootDTO.ExternalId, rootDTO.ProjectId.Value, new[] { "Descendants" });
            // ... si on ne le trouve pas on cree
            if (ancestor == null)
            {
                ancestor = _organisationAdapter.CreateOrganisation(rootDTO);
                // The new root needs a database id before IsRoot can be applied and before
                // descendants can be attached to it.
                _unitOfWork.Commit(); // commit pour avoir un id et pouvoir creer les descendants 
                
                // Runs only for a newly created root. An existing root keeps its ancestor link,
                // because it is updated without touching it and is only re-enabled.
                ancestor.IsRoot();
            }
                // ... sinon on met  jour
            else
            {
                // Copies the DTO fields onto the stored root while leaving its ancestor link as it
                // is.
                _organisationAdapter.UpdateOrganisationWithoutAncestor(rootDTO, ancestor);
                ancestor.Enable();
            }

            // On importe  chaque descendant
            BulkCreateOrEnableSubOrganisation(ancestor, rootDTO);
            // Runs after the create pass, so descendants just added or rebased are already under
            // their DTO parents and are matched. Only stored external descendants absent from the
            // input get disabled.
            BulkDisableSubExternalOrganisation(ancestor, rootDTO);
            
            // Persists the enable and disable flags set by both passes before the transaction
            // closes.
            _unitOfWork.Commit();
            _unitOfWork.CommitTransaction();

            // The id is valid here because a new root was committed before any descendants were
            // processed.
            return ancestor.Id;
        }

        /// <summary>
        /// Matches stored children to DTO children by ExternalId at the same level only. Children
        /// with a null ExternalId are never touched. When a child is disabled, its own subtree is
        /// not visited. For example, stored children E1 and E2 against DTO children [E1] disable E2
        /// and recurse into E1.
        /// </summary>
        private void BulkDisableSubExternalOrganisation(Organisation ancestor, OrganisationDTO ancestorDTO)
        {
            // Pour chaque descendant externe en base ...
            foreach (var descendant in ancestor.Descendants.Where(o => o.ExternalId != null))
            {
                // ... on recupere unedescendant fournit a l'origine
                var descendantDTO = ancestorDTO.Descendants.FirstOrDefault(d => d.ExternalId == descendant.ExternalId);
                // si on ne le trouve plus ...
                if (descendantDTO == null)
                    // ... on le desactive
                    descendant.Disable();
                else
                    // ... sinon on va voir la descendance
                    BulkDisableSubExternalOrganisation(descendant, descendantDTO);
            }
        }

        /// <summary>
        /// Each DTO child is looked up by ExternalId across the whole project, not just under this
        /// ancestor, so an existing organisation elsewhere is reused and moved rather than
        /// duplicated. At deeper levels the project id comes from the parent DTO itself, so every
        /// DTO with a non-empty Descendants list must carry a ProjectId. Descendants must also be
        /// non-null for the loop.
        /// </summary>
        private void BulkCreateOrEnableSubOrganisation(Organisation ancestor, OrganisationDTO ancestorDTO)
        {
            // Pour chaque descendant fourni au depart ...
            foreach (var descendantDTO in ancestorDTO.Descendants)
            {
                // ... on recupere celui qui est en base
                var descendant = _organisationRepository.GetOrganisationByExternalId(descendantDTO.ExternalId, ancestorDTO.ProjectId.Value, new string[] { });
                // si on le trouve pas ...
                if (descendant == null)
                {
                    // ... on le cree
                    descendant = _organisationAdapter.CreateSubOrganisation(descendantDTO);
                    (_organisationDomainService.ValidateDuplicate(descendant) + ancestor.ValidateAddDescendant(descendant)).ThrowBusinessExceptionIfError();
                    // Validation covers both a project-wide duplicate check and whether this
                    // ancestor accepts the child, and it throws before anything is attached.
                    ancestor.AddDescendant(descendant);
                    // Committing gives the new child an id before the recursion attaches its own
                    // children to it.
                    _unitOfWork.Commit();
                }
                else
                {
                    // ... sinon on le met  jour
                    _organisationAdapter.UpdateOrganisationWithoutAncestor(descendantDTO, descendant);
                    // Reactivates a previously disabled organisation that appears again in the
                    // import.
                    descendant.Enable();

                    // On regarde si le descendant n'a pas chang d'anctre
                    if (ancestor.Descendants.All(d => d.ExternalId != descendant.ExternalId))
                    {
                        // Reached when the stored organisation exists but is not among this
                        // ancestor's descendants, meaning its parent changed in the input. It is
                        // validated, moved under this ancestor and committed before the recursion.
                        ancestor.ValidateRebaseDescendant(descendant).ThrowBusinessExceptionIfError();
                        ancestor.RebaseDescendant(descendant);
                        _unitOfWork.Commit();
                    }
                }

                // On va voir la descendance
                BulkCreateOrEnableSubOrganisation(descendant, descendantDTO);
            }
        }

        /// <summary>
        /// Resolves the caller's member id to the project-member link of the target project. That
        /// link's id, not the member id, is stored on the new organisation.
        /// </summary>
        public OrganisationDTO CreateOrganisation(ShortOrganisationDTO organisationDTO, int memberId)
        {
            organisationDTO.ThrowArgumentExceptionIfNull("organisationDTO");
            // A non-null Id is rejected, so this method only ever creates and never updates.
            organisationDTO.Id.ThrowArgumentExceptionIfNotNull("Id");
            organisationDTO.ProjectId.ThrowArgumentExceptionIfNull("ProjectId");

            _unitOfWork.BeginTransaction();

            var project = _projectRepository.GetProjectById(organisationDTO.ProjectId.Value);
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", organisationDTO.ProjectId);

            var projectMember = project.ProjectMembers.FirstOrDefault(pm => pm.MemberId == memberId);
            // The error reports both the project and the member when the member does not belong to
            // the project.
            projectMember.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", organisationDTO.ProjectId, memberId);

            var organisation = _organisationAdapter.CreateOrganisation(organisationDTO, projectMember.Id);
            (_organisationDomainService.ValidateDuplicate(organisation) + organisation.Validate()).ThrowBusinessExceptionIfError();
            
            // Commits to get the generated id before IsRoot is applied. The second commit then
            // persists the root marking inside the same transaction.
            _unitOfWork.Commit(); // commit pour avoir un id et pouvoir creer les descendants 
            
            organisation.IsRoot();
            _unitOfWork.Commit();
            _unitOfWork.CommitTransaction();
            
            return _organisationAdapter.CreateOrganisationDTO(organisation);
        }

        /// <summary>
        /// Same flow as CreateOrganisation, but it trusts the given project-member id directly and
        /// does not load the project to resolve it.
        /// </summary>
        public OrganisationDTO CreateOrganisationByProjectMemberId(ShortOrganisationDTO organisationDTO, int projectMemberId)
        {
            organisationDTO.ThrowArgumentExceptionIfNull("organisationDTO");
            organisationDTO.Id.ThrowArgumentExceptionIfNotNull("Id");
            organisationDTO.ProjectId.ThrowArgumentExceptionIfNull("ProjectId");

            _unitOfWork.BeginTransaction();

            // The Id and ProjectId checks above are the only input checks before the adapter
            // builds the entity.
            var organisation = _organisationAdapter.CreateOrganisation(organisationDTO, projectMemberId);
            (_organisationDomainService.ValidateDuplicate(organisation) + organisation.Validate()).ThrowBusinessExceptionIfError();

            _unitOfWork.Commit(); // commit pour avoir un id et pouvoir creer les descendants 

            organisation.IsRoot();
            _unitOfWork.Commit();
            _unitOfWork.CommitTransaction();

            return _organisationAdapter.CreateOrganisationDTO(organisation);
        }

        /// <summary>
        /// Attaches a new child under an existing organisation in a single commit, without an
        /// explicit transaction.
        /// </summary>
        public OrganisationDTO AddSubOrganisation(int organisationId, ShortOrganisationDTO subOrganisationDTO, int memberId)
        {
            subOrganisationDTO.ThrowArgumentExceptionIfNull("subOrganisationDTO");
            subOrganisationDTO.Id.ThrowArgumentExceptionIfNotNull("Id");

            // recuperation d'une organisation
            var organisation = _organisationRepository.GetOrganisationById(organisationId);
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);

            // recuperation d'un project 
            var project = _projectRepository.GetProjectById(organisation.ProjectId.Value);
            // The project comes from the parent organisation's ProjectId, so the sub-organisation
            // DTO is never read for a project here.
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", organisation.ProjectId);

            // recuperation d'un membre 
            var projectMember = project.ProjectMembers.FirstOrDefault(pm => pm.MemberId == memberId);
            projectMember.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", organisation.ProjectId, memberId);

            // creation de suborganisation
            var subOrganisation = _organisationAdapter.CreateSubOrganisation(subOrganisationDTO, projectMember.Id);
            (_organisationDomainService.ValidateDuplicate(subOrganisation) + organisation.ValidateAddDescendant(subOrganisation)).ThrowBusinessExceptionIfError();

            // Attaching happens only after both the duplicate check and the parent's acceptance
            // check pass.
            organisation.AddDescendant(subOrganisation);
            _unitOfWork.Commit();

            return _organisationAdapter.CreateOrganisationDTO(subOrganisation);
        }

        public OrganisationDTO RebaseOrganisation(int organisationId, int parentOrganisationId)
        {
            // recuperation d'une organisation
            var parentOrganisation = _organisationRepository.GetOrganisationById(parentOrganisationId);
            parentOrganisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", parentOrganisationId);

            // The organisation to move is searched only in the sequence produced by
            // parentOrganisation.Flatten(true). An id outside that sequence gives DATA_NOT_FOUND
            // even if the organisation exists.
            var organisation = parentOrganisation.Flatten(true).FirstOrDefault(o => o.Id == organisationId);
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);

            // The parent decides whether the move is allowed before RebaseDescendant changes the
            // tree.
            parentOrganisation.ValidateRebaseDescendant(organisation).ThrowBusinessExceptionIfError();
            parentOrganisation.RebaseDescendant(organisation);
            _unitOfWork.Commit();

            return _organisationAdapter.CreateOrganisationDTO(organisation);
        }

        public void EnableOrganisation(int organisationId)
        {
            var organisation = _organisationRepository.GetOrganisationById(organisationId);
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);
            // State-change rules are checked by the entity first. On failure, nothing is changed
            // or committed.
            organisation.ValidateEnable().ThrowBusinessExceptionIfError();

            organisation.Enable();
            _unitOfWork.Commit();
        }

        public void DisableOrganisation(int organisationId)
        {
            var organisation = _organisationRepository.GetOrganisationById(organisationId);
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);
            // Same check-then-act order as EnableOrganisation, here against the disable rules.
            organisation.ValidateDisable().ThrowBusinessExceptionIfError();

            organisation.Disable();
            _unitOfWork.Commit();
        }

        public void UpdateOrganisation(ShortOrganisationDTO organisationDTO)
        {
            organisationDTO.ThrowArgumentExceptionIfNull("organisationDTO");
            organisationDTO.Id.ThrowArgumentExceptionIfNull("Id");

            var organisation = _organisationRepository.GetOrganisationById(organisationDTO.Id.Value);
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationDTO.Id);

            // The adapter copies the DTO onto the loaded entity before validation. A failure
            // throws before Commit, so the change is not persisted by this method.
            _organisationAdapter.UpdateOrganisation(organisationDTO, organisation);
            organisation.Validate().ThrowBusinessExceptionIfError();

            _unitOfWork.Commit();
        }

        public void DeleteOrganisation(int organisationId)
        {
            var organisation = _organisationRepository.GetOrganisationById(organisationId);
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);
            // ValidateDelete must pass before the repository removes the entity.
            organisation.ValidateDelete().ThrowBusinessExceptionIfError();

            _organisationRepository.DeleteOrganisation(organisation);
            _unitOfWork.Commit();
        }

        public OrganisationProjectMemberDTO AddMember(int organisationId, int memberId, int role)
        {
            // Recuperation de l'organisation
            var organisation = _organisationRepository.GetOrganisationById(organisationId);
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);

            // Project membership is resolved through the organisation's own project, so a member
            // from another project is reported as not found.
            var project = _projectRepository.GetProjectById(organisation.ProjectId.Value);
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", organisation.ProjectId);

            var projectMember = project.ProjectMembers.FirstOrDefault(pm => pm.MemberId == memberId);
            projectMember.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", organisation.ProjectId, memberId);

            organisation.ValidateAddProjectMember(projectMember).ThrowBusinessExceptionIfError();

            // Returns the created link so it can be mapped to the DTO sent back to the caller.
            var organisationProjectMember = organisation.AddProjectMember(projectMember, role);
            _unitOfWork.Commit();

            return _organisationAdapter.CreateOrganisationProjectMemberDTO(organisationProjectMember);
        }

        public void RemoveMember(int organisationId, int memberId)
        {
            // Recuperation de l'organisation
            var organisation = _organisationRepository.GetOrganisationById(organisationId);
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);

            var project = _projectRepository.GetProjectById(organisation.ProjectId.Value);
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", organisation.ProjectId);

            var projectMember = project.ProjectMembers.FirstOrDefault(pm => pm.MemberId == memberId);
            projectMember.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", organisation.ProjectId, memberId);

            organisation.ValidateRemoveProjectMember(projectMember).ThrowBusinessExceptionIfError();

            // Removal goes through the domain service rather than the entity itself, after the
            // entity has approved it.
            _organisationDomainService.UnassignProjectMember(organisation, projectMember);
            _unitOfWork.Commit();
        }

        public void AddResource(int organisationId, int resourceId, DateTime? openingDate, DateTime? closingDate, DateTime? desiredEndDate)
        {
            // Recuperation de l'organisation
            var organisation = _organisationRepository.GetOrganisationById(organisationId);
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);

            // recuperation d'un resource
            var resource = _resourceRepository.GetResourceById(resourceId);
            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId); 

            // The resource must be accepted by the organisation's rules before it is attached. The
            // three dates are passed through unchecked by this method.
            organisation.ValidateAddResource(resource).ThrowBusinessExceptionIfError();

            organisation.AddResource(resource, openingDate, closingDate, desiredEndDate);
            _unitOfWork.Commit();
        }

        public void RemoveResource(int organisationId, int resourceId)
        {
            // Recuperation de l'organisation
            var organisation = _organisationRepository.GetOrganisationById(organisationId);
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);

            // recuperation d'un resource
            var resource = _resourceRepository.GetResourceById(resourceId);
            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId);

            // Validation precedes detaching, so a rejected removal leaves the organisation
            // unchanged.
            organisation.ValidateRemoveResource(resource).ThrowBusinessExceptionIfError();

            organisation.RemoveResource(resource);
            _unitOfWork.Commit();
        }

        public void UpdateRole(int organisationId, int projectMemberId, int role)
        {
            // Recuperation de l'organisation
            var organisation = _organisationRepository.GetOrganisationById(organisationId);
            organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);

            // Matches on ProjectMemberId, the link id, unlike AddMember and RemoveMember, which
            // match on MemberId.
            var organisationProjectMember = organisation.ProjectMembers.Where(x => x.ProjectMemberId == projectMemberId).FirstOrDefault();
            // A missing link is reported with the "Organisation" label and the organisation id,
            // not the project-member id.
            organisationProjectMember.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);

            // The role is set directly on the link without a validation step, then persisted by
            // the commit.
            organisationProjectMember.Role = role;
            _unitOfWork.Commit();
        }
    }
}
