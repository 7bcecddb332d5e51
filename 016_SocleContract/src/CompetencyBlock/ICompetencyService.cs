/*
 * Declares the WCF operations for listing, fetching, checking, deleting and saving competencies,
 * and for saving a competency's translated label and description. The read operations take a
 * culture for translated text. Each operation declares a fault of a string-to-string-array
 * dictionary.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.CompetencyBlock
{
    [ServiceContract]
    public interface ICompetencyService
    {
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        IEnumerable<CompetencyDTO> GetAll(int projectId, string culture);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        CompetencyDTO Get(int id, string culture);

        /// <summary>
        /// The Name keeps this overload distinct on the wire, since WCF refuses two operations
        /// named Get in one contract.
        /// </summary>
        [OperationContract(Name = "GetByExternalId")]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        CompetencyDTO Get(int projectId, string externalId, string culture);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        bool Exist(int projectId, string externalId, int id);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        bool Delete(int id);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void SaveTranslations(int id, string culture, string label, string description);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        CompetencyDTO Save(CompetencyDTO dto);
    }
}
