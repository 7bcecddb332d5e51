using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.ProjectBlock
{
    /// <summary>
    /// Interface du service de gestion des projets
    /// </summary>
    [ServiceContract]
    public interface IProjectService
    {
        /// <summary>
        /// Permet de récupérer un projet via son identifiant
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ProjectDTO GetProjectById(int projectId);

        /// <summary>
        /// Permet de récupérer le projet dans lequel un membre est ajouté.
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="memberId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ProjectMemberDTO GetProjectMemberById(int projectId, int memberId);

        /// <summary>
        /// Permet de réaliser une recherche de projets
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortProjectDTO> SearchProject(ProjectSearchDTO searchDTO);

        /// <summary>
        /// Permet de créer un projet
        /// </summary>
        /// <param name="projectDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ProjectDTO CreateProject(ShortProjectDTO projectDTO);

        /// <summary>
        /// Permet de mettre à jour un projet
        /// </summary>
        /// <param name="projectDTO"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void UpdateProject(ShortProjectDTO projectDTO);

        /// <summary>
        /// Permet d'ajouter une fonctionnalité au projet
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="featureId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void AddFeature(int projectId, int featureId);

        /// <summary>
        /// Permet de supprimer une fonctionnalité du projet
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="featureId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void RemoveFeature(int projectId, int featureId);

        /// <summary>
        /// Permet d'ajouter un membre au projet.
        /// NB : Le projet doit être au statut "Brouillon"
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="memberId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ShortProjectMemberDTO AddMember(int projectId, int memberId);

        /// <summary>
        /// Permet de mettre à jour un membre de projet
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="memberId"></param>
        /// <param name="isHidden"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void UpdateMember(int projectId, int memberId, bool isHidden);

        /// <summary>
        /// Permet de retirer un membre au projet.
        /// NB : Le projet doit être au statut "Brouillon"
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="memberId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void RemoveMember(int projectId, int memberId);

        /// <summary>
        /// Permet d'ajouter un gestionnaire.
        /// </summary> 
        /// <param name="projectId"></param> 
        /// <param name="memberId"></param>
        /// <param name="managerId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void AddManager(int projectId, int memberId, int managerId);       
                
        /// <summary>
        /// Permet de retirer un gestionnaire.
        /// </summary> 
        /// <param name="projectId"></param> 
        /// <param name="memberId"></param>
        /// <param name="managerId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void RemoveManager(int projectId, int memberId, int managerId);
    }
}
