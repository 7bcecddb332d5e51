/*
 * Reads and writes ResourceTraining rows through the shared context, eager-loading each row's
 * ProjectMember and its Member when searching; created and removed entities are only tracked here
 * and reach the database when the context saves.
 */
using System.Collections.Generic;
using System.Linq;
using Socle.DomainModel.Course.ResourceTrainingBlock;
using Seedwork.Infrastructure.EF;
using Seedwork.DomainModel.Specifications;

namespace Socle.Infrastructure.Data.Repositories.Course
{
    /// <summary>
    /// Represents the ResourceTraining repository implements interface IResourceTrainingRepository
    /// </summary>
    public class ResourceTrainingRepository : EFRepositoryBase<JaltaRelDbContext>, IResourceTrainingRepository
    {       
        public ResourceTrainingRepository(JaltaRelDbContext context) : base(context)
        {
        }

        /// <summary>
        /// Get a ResourceTraining by id
        /// </summary>
        public ResourceTraining GetResourceTrainingById(int digitalTrainingId)
        {
            return this._context.ResourceTrainings.Find(digitalTrainingId);
        }

        /// <summary>
        /// Get a collection of ResourceTraining considering a specification
        /// </summary>
        public IEnumerable<ResourceTraining> SearchResourceTraining(ISpecification<ResourceTraining> specification)
        {
            // Only one sort is applied: descending by StatusDate when Ascending is false and the
            // name is exactly status_date. A null Ascending counts as true, so it leaves rows in
            // the order the query returns them.
            ISortingOption sortingOption = specification.SortedBy();
            IEnumerable<ResourceTraining> orderedEvents = _context.ResourceTrainings.Include("ProjectMember.Member").Where(specification.SatisfiedBy()).AsEnumerable();
            if (!sortingOption.Ascending.GetValueOrDefault(true) && sortingOption.SortingPropertyName == "status_date") {
                // The sort runs in memory on the fetched rows, because AsEnumerable switched the
                // query to LINQ to Objects.
                orderedEvents = orderedEvents.OrderByDescending(x => x.StatusDate).AsEnumerable();  
            }            
            return orderedEvents;
        }

        /// <summary>
        /// Get a collection of ResourceTraining considering a specification
        /// </summary>
        public IEnumerable<ResourceTraining> SearchResourceTraining(ISpecification<ResourceTraining> specification, int rowLimit)
        {
            // Returns at most rowLimit rows, those with the highest Id first; for example,
            // rowLimit 10 yields the ten largest matching ids in descending order.
            return _context.ResourceTrainings.Include("ProjectMember.Member").Where(specification.SatisfiedBy()).OrderByDescending(x => x.Id).Take(rowLimit).AsEnumerable();
        }

        /// <summary>
        /// Create a ResourceTraining
        /// </summary>
        public ResourceTraining CreateResourceTraining()
        {
            // Create lets the context build the instance, and Add marks it as added, so it is
            // inserted on the next save.
            var digitalTraining = this._context.ResourceTrainings.Create();

            return this._context.ResourceTrainings.Add(digitalTraining);
        }
            
        /// <summary>
        /// Delete a ResourceTraining
        /// </summary>
        public void DeleteResourceTraining(ResourceTraining digitalTraining)
        {
            this._context.ResourceTrainings.Remove(digitalTraining);
        }
    }
}
