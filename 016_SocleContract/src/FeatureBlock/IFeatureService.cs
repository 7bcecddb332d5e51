using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.FeatureBlock
{
    /// <summary>
    /// Interface du service de gestion des fonctionnalités
    /// </summary>
    [ServiceContract]
    public interface IFeatureService
    {
        /// <summary>
        /// Permet de récupérer une fonctionnalité via son identifiant.
        /// </summary>
        /// <param name="featureId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        FeatureDTO GetFeatureById(int featureId);

        /// <summary>
        /// Permet de récupérer une fonctionnalité via son code.
        /// </summary>
        /// <param name="featureCode"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        FeatureDTO GetFeatureByCode(string featureCode);

        /// <summary>
        /// Permet de réaliser une recherche de fonctionnalités.
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        IEnumerable<FeatureDTO> SearchFeature(FeatureSearchDTO searchDTO);

        /// <summary>
        /// Permet de récuperer la liste des fonctionnalités d'un projet
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        IEnumerable<FeatureDTO> GetByProjectId(int projectId);

        /// <summary>
        /// Permet de créer une fonctionnalité.
        /// </summary>
        /// <param name="featureDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        FeatureDTO CreateFeature(FeatureDTO featureDTO);

        /// <summary>
        /// Permet de mettre à jour une fonctionnalité.
        /// </summary>
        /// <param name="featureDTO"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void UpdateFeature(FeatureDTO featureDTO);
    }
}
