using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.ResourceBlock
{
    /// <summary>
    /// Interface du service de gestion des ressources
    /// </summary>
    [ServiceContract]
    public interface IResourceService
    {
        /// <summary>
        /// Permet de récupérer une ressource via son identifiant
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ResourceDTO GetResourceById(int resourceId);

        /// <summary>
        /// Permet de récupérer une ressource via son identifiant externe
        /// </summary>
        /// <param name="externalId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ResourceDTO GetResourceByExternalId(string externalId, int projectId);

        /// <summary>
        /// Permet de réaliser une recherche de ressources
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortResourceDTO> SearchResource(ResourceSearchDTO searchDTO);

        /// <summary>
        /// Permet de créer une ressource
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ResourceDTO CreateResource(ShortResourceDTO resource);

        /// <summary>
        /// Permet de mettre à jour une ressource
        /// </summary>
        /// <param name="resourceDTO"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void UpdateResource(ShortResourceDTO resourceDTO);

        /// <summary>
        /// Permet d'ajouer un tag à une ressource
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="tagId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void AddTag(int resourceId, int tagId);

        /// <summary>
        /// Permet de supprimer un tag d'une ressource
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="tagId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void RemoveTag(int resourceId, int tagId);

        /// <summary>
        /// Permet d'ajouter une compétence à la ressource.
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="competencyId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void AddCompetency(int resourceId, int competencyId);

        /// <summary>
        /// Permet de supprimer une compétence d'une ressource
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="competencyId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void RemoveCompetency(int resourceId, int competencyId);

        /// <summary>
        /// Permet de mettre à jour une extension de ressource.
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void CreateOrUpdateExtProp(int resourceId, string key, string value);

        /// <summary>
        /// Permet de supprimer une extension de ressource;
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="key"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void DeleteExtProp(int resourceId, string key);
    }
}
