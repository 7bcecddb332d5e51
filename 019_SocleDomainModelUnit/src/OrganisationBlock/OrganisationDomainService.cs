/*
 * Handles organisation operations that need the repository: a duplicate check on ExternalId,
 * removal of member links from both the aggregate and storage, and expansion of a list of
 * organisation ids into the ids of related organisations. The repository given to the constructor
 * is the only state, and each method queries or updates it directly.
 */
using System.Collections.Generic;
using System.Linq;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Specifications;
using Seedwork.CrossCutting.Extensions;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Unit.OrganisationBlock
{
    public class OrganisationDomainService
    {
        private readonly IOrganisationRepository _organisationRepository;

        public OrganisationDomainService(IOrganisationRepository organisationRepository)
        {
            _organisationRepository = organisationRepository;
        }

        public ValidationResult ValidateDuplicate(Organisation organisation)
        {
            ValidationResult validationResult = new ValidationResult();

            // The check runs only when both ExternalId and ProjectId are set, and then looks for
            // any organisation in that project with the same ExternalId.
            if (organisation.ExternalId != null && organisation.ProjectId.HasValue)
            {
                ISpecification<Organisation> specification = OrganisationSpecification.SearchOrganisation(new OrganisationSearch {
                        ProjectId = organisation.ProjectId,
                        ExternalId = organisation.ExternalId
                    });

                if (_organisationRepository.SearchOrganisation(specification).Any())
                    validationResult.AddError("ExternalId duplicate");
            }

            return validationResult;
        }

        public void UnassignAllProjectMember(Organisation organisation)
        {
            // Walks the collection from the last index down, so each Remove leaves the lower
            // indices that are still to be visited unchanged. Each link is dropped from the
            // aggregate first and then from the repository.
            for (int i = organisation.ProjectMembers.Count() - 1; i >= 0; i--)
            {
                OrganisationProjectMember organisationProjectMember = organisation.ProjectMembers.ElementAt(i);
                organisation.ProjectMembers.Remove(organisationProjectMember);
                _organisationRepository.RemoveProjectMemberOrganisation(organisationProjectMember);
            }
        }

        public void UnassignProjectMember(Organisation organisation, ProjectMember projectMember)
        {
            OrganisationProjectMember organisationProjectMember = organisation.RemoveProjectMember(projectMember);
            _organisationRepository.RemoveProjectMemberOrganisation(organisationProjectMember);
        }

        /// <summary>
        /// allowOrganisationBelow picks the expansion for each id. True adds the ids Flatten yields
        /// from the organisation loaded with its Descendants and ProjectMembers, false adds the
        /// organisation and every ancestor up to the root, and null adds the id unchecked. Example:
        /// with 2 the parent of 5 and 2 a root, [5] with false gives [5, 2]. Results are appended
        /// without removing duplicates.
        /// </summary>
        public List<int> SearchOrganisation(List<int> organizationsId, bool? allowOrganisationBelow)
        {
            List<int> searchedOrganisationIds = new List<int>();

            foreach (var organizationId in organizationsId)
            {
                if (allowOrganisationBelow == true)
                {
                    var organisation = _organisationRepository.GetOrganisationById(organizationId,
                        new[] { "Descendants", "ProjectMembers" });
                    organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organizationId);
                    searchedOrganisationIds.AddRange(
                        organisation.Flatten(true).Select(o => o.Id));
                }
                else if (allowOrganisationBelow == false)
                {
                    var organisation = _organisationRepository.GetOrganisationById(organizationId, new string[] { });
                    organisation.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organizationId);
                    do
                    {
                        searchedOrganisationIds.Add(organisation.Id);
                        organisation = organisation.Ancestor;
                    } while (organisation != null);
                }
                else
                {
                    searchedOrganisationIds.Add(organizationId);
                }
            }

            return searchedOrganisationIds;
        }
    }
}
