using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Socle.DomainModel.Unit.DestinationBlock;
using Seedwork.Infrastructure.EF;
using Seedwork.Infrastructure.EF.Extensions;

namespace Socle.Infrastructure.Data.Repositories.Unit
{
    /// <summary>
    /// Use for destination repository.
    /// </summary>
    public class DestinationRepository : EFRepositoryBase<JaltaRelDbContext>, IDestinationRepository
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DestinationRepository" /> class.
        /// </summary>
        public DestinationRepository(JaltaRelDbContext context) : base(context)
        {
        }
        #endregion Constructor

        #region IDestinationRepository Members

        /// <summary>
        /// Gets the destination.
        /// </summary>
        /// <param name="destinationId">The destination id.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public Destination GetDestinationById(int destinationId, params string[] dependancies)
        {
            // Unlike Find, this always queries the database, so the navigation paths named in
            // dependancies can be loaded eagerly with it; it returns null when no destination has
            // this id.
            return _context.Destinations.Includes(dependancies).FirstOrDefault(d => d.Id == destinationId);
        }

        /// <summary>
        /// Searches the destinations.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public IEnumerable<Destination> SearchDestination(Seedwork.DomainModel.Specifications.ISpecification<Destination> specification, params string[] dependancies)
        {
            // The navigation paths are included before filtering, so the matching destinations
            // come back with those relations loaded; the query runs when the result is enumerated.
            return this._context.Destinations.Includes(dependancies).Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// Searches the aud destinations.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public IEnumerable<AudDestination> SearchAudDestination(Seedwork.DomainModel.Specifications.ISpecification<AudDestination> specification, params string[] dependancies)
        {
            // This has the same pattern as the destination search, applied to the AudDestinations
            // set.
            return this._context.AudDestinations.Includes(dependancies).Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// Searches the sys destinations.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public IEnumerable<SysDestination> SearchSysDestination(Seedwork.DomainModel.Specifications.ISpecification<SysDestination> specification, params string[] dependancies)
        {
            // This has the same pattern as the destination search, applied to the SysDestinations
            // set.
            return this._context.SysDestinations.Includes(dependancies).Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// Searches the destination project member.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public IEnumerable<DestinationProjectMember> SearchDestinationProjectMember(Seedwork.DomainModel.Specifications.ISpecification<DestinationProjectMember> specification, params string[] dependancies)
        {
            // This searches the destination-to-project-member links, with whatever navigation
            // paths are named in dependancies loaded eagerly.
            return this._context.DestinationProjectMembers.Includes(dependancies).Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// Searches the aud destination resource.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <param name="dependancies">The dependancies.</param>
        /// <returns></returns>
        public IEnumerable<AudDestinationResource> SearchAudDestinationResource(Seedwork.DomainModel.Specifications.ISpecification<AudDestinationResource> specification, params string[] dependancies)
        {
            // The paths in dependancies are eager loaded on each matching resource assignment.
            return this._context.AudDestinationResources.Includes(dependancies).Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// This overload takes no navigation paths, so related entities are not eager loaded here.
        /// </summary>
        public IEnumerable<AudDestinationResource> SearchAudDestinationResource(int resourceId)
        {
            // The query is deferred and returned unenumerated, so each enumeration runs it again
            // against the context.
            return this._context.AudDestinationResources.Where(x => x.ResourceId == resourceId);
        }

        /// <summary>
        /// Creates the sys destination.
        /// </summary>
        /// <returns></returns>
        public SysDestination CreateSysDestination()
        {
            //Implementation de l'accès aux données
            SysDestination item = this._context.SysDestinations.Create();
            // The new destination is only tracked as added; it is not stored until changes are
            // saved.
            return this._context.SysDestinations.Add(item);
        }

        /// <summary>
        /// Creates the aud destination.
        /// </summary>
        /// <returns></returns>
        public AudDestination CreateAudDestination()
        {
            //Implementation de l'accès aux données
            AudDestination item = this._context.AudDestinations.Create();
            // The new destination is only tracked as added; it is not stored until changes are
            // saved.
            return this._context.AudDestinations.Add(item);
        }

        /// <summary>
        /// Removes the destination.
        /// </summary>
        /// <param name="destination">The destination.</param>
        public void RemoveDestination(Destination destination)
        {
            // This only marks the entity as deleted; the row is removed when changes are saved,
            // and the entity must belong to this context.
            _context.Destinations.Remove(destination);
        }

        /// <summary>
        /// Removes the member destination.
        /// </summary>
        /// <param name="projectMemberDestination">The project member destination.</param>
        public void RemoveProjectMemberDestination(DestinationProjectMember projectMemberDestination)
        {
            // This removes only the link entity, not the destination or the project member it
            // joins.
            _context.DestinationProjectMembers.Remove(projectMemberDestination);   
        }
        #endregion IDestinationRepository Members
    }
}
