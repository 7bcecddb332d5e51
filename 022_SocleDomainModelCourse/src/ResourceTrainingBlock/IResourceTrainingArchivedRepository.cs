using System.Collections.Generic;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Course.ResourceTrainingBlock
{
    /// <summary>
    /// Contract for reading archived sessions; it only offers search, with no create, delete or
    /// lookup by id.
    /// </summary>
    public interface IResourceTrainingArchivedRepository
    {
        /// <summary>
        /// fonction de récupération des sessions via un ISpecification
        /// </summary>
        /// <param name="specification"></param>
        /// <returns></returns>
        IEnumerable<ResourceTrainingArchived> SearchResourceTraining(ISpecification<ResourceTrainingArchived> specification);
    }
}
