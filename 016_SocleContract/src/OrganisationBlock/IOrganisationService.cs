using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.OrganisationBlock
{
    /// <summary>
    /// Interface du service de gestion des organisations
    /// </summary>
    [ServiceContract]
    public interface IOrganisationService
    {
        /// <summary>
        /// Permet de récupérer l'organisation liée à une application racine.
        /// </summary>
        /// <param name="rootId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        OrganisationDTO GetOrganisationByRootId(int rootId);

        /// <summary>
        /// Permet de récupérer une organisation.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        OrganisationDTO GetOrganisationById(int organisationId);

        /// <summary>
        /// Permet de récupérer une version courte d'une organisation.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ShortOrganisationDTO GetShortOrganisationById(int organisationId);

        /// <summary>
        /// Permet de récupérer une orgniaseton via son identifiant externe
        /// </summary>
        /// <param name="organisationExternalId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        OrganisationDTO GetOrganisationByExternalId(string organisationExternalId, int projectId);

        /// <summary>
        /// Permet d'effectue une recherche parmi les organisations du LDAP
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        OrganisationDTO GetOrganisationFromLDAP(LDAPSearchDTO searchDTO);

        /// <summary>
        /// Permet d'effectuer une recherche sur les organisations.
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortOrganisationDTO> SearchOrganisation(OrganisationSearchDTO searchDTO);

        /// <summary>
        /// Permet de rechercher des Organisation-Membre.
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<OrganisationProjectMemberDTO> SearchProjectMemberOrganisation(OrganisationProjectMemberSearchDTO searchDTO);

        /// <summary>
        /// Permet de rechercher des rssources des démarches
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<OrganisationResourceDTO> SearchOrganisationResource(OrganisationResourceSearchDTO searchDTO);

        /// <summary>
        /// Permet de réaliser l'import en masse d'une organisation.
        /// </summary>
        /// <param name="organisationDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        int BulkImportOrganisation(OrganisationDTO organisationDTO);

        /// <summary>
        /// Permet de créer une organisation.
        /// </summary>
        /// <param name="organisationDTO"></param>
        /// <param name="memberId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        OrganisationDTO CreateOrganisation(ShortOrganisationDTO organisationDTO, int memberId);

        /// <summary>
        /// permet de créer une organisation à partir d'un membre de projet
        /// </summary>
        /// <param name="organisationDTO"></param>
        /// <param name="projectMemberId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        OrganisationDTO CreateOrganisationByProjectMemberId(ShortOrganisationDTO organisationDTO, int projectMemberId);

        /// <summary>
        /// Permet de mettre à jour une organisation.
        /// </summary>
        /// <param name="organisationDTO"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void UpdateOrganisation(ShortOrganisationDTO organisationDTO);

        /// <summary>
        /// Permet de supprimer une organisation.
        /// </summary>
        /// <param name="organisationId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void DeleteOrganisation(int organisationId);

        /// <summary>
        /// Permet de créer une sous-organisation.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="subOrganisationDTO"></param>
        /// <param name="memberId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        OrganisationDTO AddSubOrganisation(int organisationId, ShortOrganisationDTO subOrganisationDTO, int memberId);

        /// <summary>
        /// Permet d'activer une organisation.
        /// </summary>
        /// <param name="organisationId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void EnableOrganisation(int organisationId);

        /// <summary>
        /// Permet de désactiver une organisation.
        /// </summary>
        /// <param name="organisationId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void DisableOrganisation(int organisationId);

        /// <summary>
        /// Permet de changer le parent d'une organisation.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="parentOrganisationId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        OrganisationDTO RebaseOrganisation(int organisationId, int parentOrganisationId);

        /// <summary>
        /// Permet de créer un un nouveau membre.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="memberId"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        OrganisationProjectMemberDTO AddMember(int organisationId, int memberId, int role);

        /// <summary>
        /// Permet de supprimer un membre.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="memberId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void RemoveMember(int organisationId, int memberId);

        /// <summary>
        /// Permet de mettre à jour le rôle d'un membre.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectMemberId"></param>
        /// <param name="role"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void UpdateRole(int organisationId, int projectMemberId, int role);

        /// <summary>
        /// Permet de créer une ressource dans une démarche
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="resourceId"></param>
        /// <param name="openingDate"></param>
        /// <param name="closingDate"></param>
        /// <param name="desiredEndDate"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void AddResource(int organisationId, int resourceId, DateTime? openingDate, DateTime? closingDate, DateTime? desiredEndDate);

        /// <summary>
        /// Permet de supprimer une ressource lié à une démarche
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="resourceId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void RemoveResource(int organisationId, int resourceId);
    }
}
