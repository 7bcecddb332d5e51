using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.MemberBlock
{
    /// <summary>
    /// Interface du service de gestion des membres
    /// </summary>
    [ServiceContract]
    public interface IMemberService
    {
        /// <summary>
        /// Permet de récupérer un membre via son identifiant
        /// </summary>
        /// <param name="memberId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        MemberDTO GetMemberById(int memberId);

        /// <summary>
        /// Permet de réaliser une recherche de membre
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortMemberDTO> SearchMember(MemberSearchDTO searchDTO);

        /// <summary>
        /// Permet de créer un nouveau membre
        /// </summary>
        /// <param name="memberDTO"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        MemberDTO CreateMember(ShortMemberDTO memberDTO);

        /// <summary>
        /// Permet de mettre à jour un membre
        /// </summary>
        /// <param name="memberDTO"></param>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void UpdateMember(ShortMemberDTO memberDTO);
    }
}
