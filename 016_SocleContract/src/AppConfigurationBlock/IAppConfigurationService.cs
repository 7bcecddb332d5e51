using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.AppConfigurationBlock
{
    /// <summary>
    /// Interface du service de gestion des configurations.
    /// </summary>
    [ServiceContract]
    public interface IAppConfigurationService
    {
        /// <summary>
        /// Permet de récupérer une configuration.
        /// </summary>
        /// <param name="appConfigurationId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        AppConfigurationDTO GetAppConfigurationById(int appConfigurationId);

        /// <summary>
        /// Permet de récupérer une configuration
        /// </summary>
        /// <param name="appConfigurationCode"></param>
        /// <param name="projectId">Pour savoir le projet auquel a configuration appartient</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        AppConfigurationDTO GetAppConfigurationByCode(string appConfigurationCode, int projectId);

        /// <summary>
        /// Effectue une recherche parmi les configurations.
        /// </summary>
        /// <param name="appConfigurationSearchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<AppConfigurationDTO> SearchAppConfiguration(AppConfigurationSearchDTO appConfigurationSearchDTO);

        /// <summary>
        /// Permet de paginer les résultats d'une recherche de configurations.
        /// </summary>
        /// <param name="appConfigurationSearchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        PagingDTO<AppConfigurationDTO> PaginateAppConfiguration(AppConfigurationSearchDTO appConfigurationSearchDTO);

        /// <summary>
        /// Permet de créer une configuration
        /// </summary>
        /// <param name="appConfigurationDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        AppConfigurationDTO CreateAppConfiguration(AppConfigurationDTO appConfigurationDTO);

        /// <summary>
        /// Permet de mettre à jour une configuration
        /// </summary>
        /// <param name="appConfigurationDTO"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void UpdateAppConfiguration(AppConfigurationDTO appConfigurationDTO);
    }
}
