using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.DestinationBlock
{
    /// <summary>
    /// Interface du service de gestion des destinations
    /// </summary>
    [ServiceContract]
    public interface IDestinationService
    {
        /// <summary>
        /// Permet de récupérer une Destination via son identifiant
        /// </summary>
        /// <param name="destinationId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        DestinationDTO GetDestinationById(int destinationId);

        /// <summary>
        /// Permet de réaliser une recherche de destination
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<DestinationDTO> SearchDestination(DestinationSearchDTO searchDTO);

        /// <summary>
        /// Permet de rechercher les destinations systemes
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortSysDestinationDTO> SearchSysDestination(DestinationSearchDTO searchDTO);

        /// <summary>
        /// Permet de rechercher les destinations aud
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortAudDestinationDTO> SearchAudDestination(DestinationSearchDTO searchDTO);

        /// <summary>
        /// Permet de rechercher des ressources audiences destinations
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<AudDestinationResourceDTO> SearchAudDestinationResource(AudDestinationResourceSearchDTO searchDTO);

        /// <summary>
        /// Permet de rechercher les ressources Aud-Destinations à partir d'une ressource
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        [OperationContract(Name = "SearchAudDestinationResourceByResourceId")]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<AudDestinationResourceDTO> SearchAudDestinationResource(int resourceId);

        /// <summary>
        /// Permet de créer un nouveau membre dans une destination
        /// </summary>
        /// <param name="destinationId"></param>
        /// <param name="memberId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void AddMember(int destinationId, int memberId);

        /// <summary>
        /// Permet de supprimer un membre d'une destination
        /// </summary>
        /// <param name="destinationId"></param>
        /// <param name="memberId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void RemoveMember(int destinationId, int memberId);

        /// <summary>
        /// Permet de créer une ressource dans une audience destination
        /// </summary>
        /// <param name="audDestinationId"></param>
        /// <param name="resourceId"></param>
        /// <param name="openingDate"></param>
        /// <param name="closingDate"></param>
        /// <param name="desiredEndDate"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void AddResource(int audDestinationId, int resourceId, DateTime? openingDate, DateTime? closingDate, DateTime? desiredEndDate);

        /// <summary>
        /// Permet de créer une ressource dans une audience destination
        /// </summary>
        /// <param name="audDestinationId"></param>
        /// <param name="resourceId"></param>
        /// <param name="assignerId"></param>
        [OperationContract(Name = "AddResourceWithAssigner")]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void AddResource(int audDestinationId, int resourceId, int assignerId);

        /// <summary>
        /// Permet de supprimer une ressource présente dans une audience destination
        /// </summary>
        /// <param name="audDestinationId"></param>
        /// <param name="resourceId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void RemoveResource(int audDestinationId, int resourceId);
    }
}
