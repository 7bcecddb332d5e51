/*
 * Declares a WCF service contract for reading, searching, creating, updating and deleting resource
 * trainings, and for listing project members according to whether a resource is assigned to them.
 * Each operation declares a fault whose detail is a dictionary of string keys to string arrays, so
 * callers can catch a FaultException of that type to read the failure details. Inputs are int ids
 * or DTOs. The project member DTOs come from the imported ProjectBlock namespace.
 */
using Socle.Contract.ProjectBlock;
using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.ResourceTrainingBlock
{
    [ServiceContract]
    public interface IResourceTrainingService
    {
        #region Get

        /// <summary>
        /// This returns the full DTO and the next operation returns the short form for the same id;
        /// the short form is also the input type of create and update below.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ResourceTrainingDTO GetResourceTrainingById(int resourceTrainingId);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ShortResourceTrainingDTO GetShortResourceTrainingById(int resourceTrainingId);

        /// <summary>
        /// All filters travel in one search DTO, so a new criterion changes that DTO rather than
        /// this signature.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        IEnumerable<ShortResourceTrainingDTO> SearchResourceTraining(ResourceTrainingSearchDTO searchDTO);

        /// <summary>
        /// This takes a project member id, unlike the assignment searches below, which all take a
        /// resource id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        IEnumerable<ShortResourceTrainingDTO> SearchNotAssignedResourceTrainingByProjectMemberId(int projectMemberId);

        #endregion

        #region Resource Training Assignment

        /// <summary>
        /// Each of these four searches has a WithAssignInformation counterpart below with the same
        /// int parameter, returning ShortResourceTrainingForProjectMemberDTO instead of
        /// ShortProjectMemberDTO; keep each pair's parameters in step.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortProjectMemberDTO> SearchProjectMemberByAssignedResourceId(int resourceId);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortProjectMemberDTO> SearchProjectMemberByNotAssignedResourceId(int resourceId);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortProjectMemberDTO> SearchDestinationProjectMemberByNotAssignedResourceId(int resourceId);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortProjectMemberDTO> SearchOrganizationProjectMemberByNotAssignedResourceId(int resourceId);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortResourceTrainingForProjectMemberDTO> SearchProjectMemberByAssignedResourceIdWithAssignInformation(int resourceId);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortResourceTrainingForProjectMemberDTO> SearchProjectMemberByNotAssignedResourceIdWithAssignInformation(int resourceId);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortResourceTrainingForProjectMemberDTO> SearchDestinationProjectMemberByNotAssignedResourceIdWithAssignInformation(int resourceId);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortResourceTrainingForProjectMemberDTO> SearchOrganizationProjectMemberByNotAssignedResourceIdWithAssignInformation(int resourceId);

        #endregion
        #region Update

        /// <summary>
        /// This takes the short DTO and returns the full ResourceTrainingDTO, while
        /// UpdateResourceTraining takes the same input type and returns nothing.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ResourceTrainingDTO CreateResourceTraining(ShortResourceTrainingDTO resourceTrainingDTO);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void UpdateResourceTraining(ShortResourceTrainingDTO resourceTrainingDTO);

        #endregion

        #region Delete

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void DeleteResourceTraining(int resourceTrainingId);

        #endregion
    }
}
