using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.EventBlock
{
    /// <summary>
    /// Interface du service de gestion des événements
    /// </summary>
    [ServiceContract]
    public interface IEventService
    {
        /// <summary>
        /// Permet de récupérer un événement via son identifiant
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        EventDTO GetEventById(int eventId);

        /// <summary>
        /// Permet de récuperer un événement via son identifiant externe
        /// </summary>
        /// <param name="externalId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        EventDTO GetEventByExternalId(string externalId, int projectId);

        /// <summary>
        /// Permet de réaliser une recherche d'evenemnets
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortEventDTO> SearchEvent(EventSearchDTO searchDTO);

        /// <summary>
        /// Permet de créer un nouvel événement
        /// </summary>
        /// <param name="eventDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        EventDTO CreateEvent(ShortEventDTO eventDTO);

        /// <summary>
        /// Permet de mettre à jour un événement
        /// </summary>
        /// <param name="eventDTO"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void UpdateEvent(ShortEventDTO eventDTO);

        /// <summary>
        /// Permet d'ajouter une ressource à un événement
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="ideaId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void AddResource(int eventId, int ideaId);

        /// <summary>
        /// Permet d'ajouter une ressource à un événement via identifiant externe
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="externalId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void AddResourceByExternalId(int eventId, string externalId);

        /// <summary>
        /// Permet de supprimer la ressource liée à un événement
        /// </summary>
        /// <param name="eventId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void RemoveResource(int eventId);

        /// <summary>
        /// Permet de mettre à jour une extension créée pour un événement
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void CreateOrUpdateExtProp(int eventId, string key, string value);

        /// <summary>
        /// Permet de supprimer une extension créée pour un événement
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="key"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void DeleteExtProp(int eventId, string key);
    }
}
