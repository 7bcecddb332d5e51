using System.Collections.Generic;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Course.ResourceTrainingBlock
{
    /// <summary>
    /// Contract for storing current sessions; archived sessions are served by a separate
    /// repository.
    /// </summary>
    public interface IResourceTrainingRepository
    {
        /// <summary>
        /// fonction de récupération d'une session via son id
        /// </summary>
        /// <param name="resourceTrainingId">id de la session à récupérer</param>
        /// <returns>session trouvée ou null</returns>
        ResourceTraining GetResourceTrainingById(int resourceTrainingId);

        /// <summary>
        /// fonction de récupération des sessions via un ISpecification
        /// </summary>
        /// <param name="specification"></param>
        /// <returns></returns>
        IEnumerable<ResourceTraining> SearchResourceTraining(ISpecification<ResourceTraining> specification);

        /// <summary>
        /// fonction de récupération des sessions via un ISpecification
        /// </summary>
        /// <param name="specification"></param>
        /// <returns></returns>
        IEnumerable<ResourceTraining> SearchResourceTraining(ISpecification<ResourceTraining> specification, int rowLimit);

        /// <summary>
        /// fonction de création d'une session
        /// </summary>
        /// <returns>objet session</returns>
        ResourceTraining CreateResourceTraining();

        /// <summary>
        /// fonction de suppression d'une sesson
        /// </summary>
        /// <param name="resourceTraining">session à supprimer</param>
        void DeleteResourceTraining(ResourceTraining resourceTraining);
    }
}
