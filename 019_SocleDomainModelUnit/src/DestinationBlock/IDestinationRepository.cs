/*
 * Persistence contract for destinations and their link records. The search methods take
 * specifications such as those built by DestinationSpecification, plus any number of strings
 * passed through params. The Create methods return new instances of each concrete subtype, and the
 * two remove methods delete a destination or a single member link.
 */
using System;
using System.Collections.Generic;
using Seedwork.DomainModel.Specifications;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Unit.DestinationBlock
{
    public interface IDestinationRepository
    {
        Destination GetDestinationById(Int32 destinationId, params String[] dependancies);

        IEnumerable<Destination> SearchDestination(ISpecification<Destination> specification, params String[] dependancies);
        IEnumerable<AudDestination> SearchAudDestination(ISpecification<AudDestination> specification, params String[] dependancies);
        IEnumerable<SysDestination> SearchSysDestination(ISpecification<SysDestination> specification, params String[] dependancies);
        IEnumerable<DestinationProjectMember> SearchDestinationProjectMember(ISpecification<DestinationProjectMember> specification, params String[] dependancies);
        IEnumerable<AudDestinationResource> SearchAudDestinationResource(ISpecification<AudDestinationResource> specification, params String[] dependancies);
        /// <summary>
        /// Overload that looks up resource links directly by resource id, without a specification.
        /// </summary>
        IEnumerable<AudDestinationResource> SearchAudDestinationResource(Int32 resourceId);

        SysDestination CreateSysDestination();
        AudDestination CreateAudDestination();

        void RemoveDestination(Destination destination);
        void RemoveProjectMemberDestination(DestinationProjectMember destinationProjectMember);
    }
}
