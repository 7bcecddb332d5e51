using Seedwork.DomainModel.Specifications;
using System.Collections.Generic;

namespace Socle.DomainModel.Structure.FeatureBlock
{
    /// <summary>
    /// Storage contract for features. GetFeatureByCode takes no project id, unlike the settings
    /// lookup.
    /// </summary>
    public interface IFeatureRepository
    {
        Feature GetFeatureById(int featureId);

        /// <summary>
        /// Get a feature with code
        /// </summary>
        /// <param name="featureCode"></param>
        /// <returns></returns>
        Feature GetFeatureByCode(string featureCode);

        IEnumerable<Feature> SearchFeature(ISpecification<Feature> specification);

        IPageResult<Feature> PaginateFeature(ISpecification<Feature> specification);

        /// <summary>
        /// Retrieve features by project Id
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        IEnumerable<Feature> GetFeaturesByProjectId(int projectId);

        Feature CreateFeature();

        void RemoveFeature(Feature feature);
    }
}
