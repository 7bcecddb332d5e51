/*
 * Reads archived resource-training records, loading each record's ProjectMember and that member's
 * Member, and keeps those matching the specification's predicate. After AsEnumerable any further
 * ordering runs in memory, not in the database query.
 */
using System.Collections.Generic;
using System.Linq;
using Seedwork.DomainModel.Specifications;
using Seedwork.Infrastructure.EF;
using Socle.DomainModel.Course.ResourceTrainingBlock;

namespace Socle.Infrastructure.Data.Repositories.Course
{
    /// <summary>
    /// Use for archived resource training repository.
    /// </summary>
    public class ResourceTrainingArchivedRepository : EFRepositoryBase<JaltaRelDbContext>, IResourceTrainingArchivedRepository
    {
        public ResourceTrainingArchivedRepository(JaltaRelDbContext context) : base(context)
        {
        }
        public IEnumerable<ResourceTrainingArchived> SearchResourceTraining(ISpecification<ResourceTrainingArchived> specification)
        {
            ISortingOption sortingOption = specification.SortedBy();

            IEnumerable<ResourceTrainingArchived> data = Enumerable.Empty<ResourceTrainingArchived>();

            data = this._context.ResourceTrainingsArchived.Include("ProjectMember.Member").Where(specification.SatisfiedBy()).AsEnumerable();

            // Only a descending sort on "status_date" is handled, giving newest StatusDate first;
            // ascending or any other property keeps the order the query returned.
            if (sortingOption.Ascending == false && sortingOption.SortingPropertyName == "status_date")
            {
                data = data.OrderByDescending(x => x.StatusDate);
            }


            return data;
        }
    }
}
