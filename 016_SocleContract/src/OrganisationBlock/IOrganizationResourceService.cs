using Socle.Contract.ResourceBlock;
using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.OrganisationBlock
{
    /// <summary>
    /// Variant of the organisation resource operations that records an assigner id instead of
    /// opening, closing and desired end dates.
    /// </summary>
    [ServiceContract]
    public interface IOrganizationResourceService
    {
        /// <summary>
        /// Permet de rechercher des rssources d'organisation
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<OrganisationResourceDTO> SearchOrganisationResource(int resourceId);

        /// <summary>
        /// Permet de créer une ressource dans une démarche
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="resourceId"></param>
        /// <param name="assignerId"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void AddResource(int organisationId, int resourceId, int assignerId);
    }
}
