/*
 * Coordinates removing a project member from a destination so that the entity and the repository
 * stay in step.
 */
using Seedwork.DomainModel.Specifications;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Unit.DestinationBlock
{
    /// <summary>
    /// Description résumée de DestinationDomainService
    /// </summary>
    public class DestinationDomainService
    {
        private readonly IDestinationRepository _destinationRepository;

        public DestinationDomainService(IDestinationRepository destinationRepository)
        {
            this._destinationRepository = destinationRepository;
        }

        #region Destination

        /// <summary>
        /// The entity removes the link first and returns it, and the repository then deletes that
        /// same link. If no link matches, the entity call throws and the repository is never
        /// reached.
        /// </summary>
        public void RemoveProjectMember(Destination destination, ProjectMember projectMember)
        {
            DestinationProjectMember destinationProjectMember = destination.RemoveProjectMember(projectMember);

            this._destinationRepository.RemoveProjectMemberDestination(destinationProjectMember);
        }
        #endregion
    }
}
