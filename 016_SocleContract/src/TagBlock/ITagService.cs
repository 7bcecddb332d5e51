using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.TagBlock
{
    /// <summary>
    /// Manages the three tag kinds: system, category and keyword. Searches share one TagSearchDTO
    /// but return a DTO per kind. Category creation and searching use the short DTO, while creation
    /// returns the full CtgTagDTO. GetTagByExternalId needs a project id as well as the external
    /// id, so an external id is resolved within one project. UpdateTag takes the base TagDTO and
    /// serves every kind. AddSubCtgTag nests a new category under an existing category id. Each
    /// operation reports failures through the same dictionary fault detail.
    /// </summary>
    [ServiceContract]
    public interface ITagService
    {
        /// <summary>
        /// Get the tag by its Id
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        TagDTO GetTagById(int tagId);

        /// <summary>
        /// Get a tag by its ExternalId
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        TagDTO GetTagByExternalId(string externalId, int projectId);

        /// <summary>
        /// Search the tags
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<TagDTO> SearchTag(TagSearchDTO searchDTO);

        /// <summary>
        /// Search the sysTags
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<SysTagDTO> SearchSysTag(TagSearchDTO searchDTO);

        /// <summary>
        /// Search the CtgTags
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<ShortCtgTagDTO> SearchCtgTag(TagSearchDTO searchDTO);

        /// <summary>
        /// Search the keywordTags
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        List<KeywordTagDTO> SearchKeywordTag(TagSearchDTO searchDTO);

        /// <summary>
        /// Create a sysTag
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        SysTagDTO CreateSysTag(SysTagDTO sysTagDTO);

        /// <summary>
        /// Create a ctgTag
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        CtgTagDTO CreateCtgTag(ShortCtgTagDTO ctgTagDTO);

        /// <summary>
        /// Create a keywordtag
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        KeywordTagDTO CreateKeywordTag(KeywordTagDTO keywordTagDTO);

        /// <summary>
        /// Update a tag
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void UpdateTag(TagDTO ctgTagDTO);

        /// <summary>
        /// Add a sub ctgTag into an existing ctgTag
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        void AddSubCtgTag(int ctgTagId, ShortCtgTagDTO ctgTagDTO);
    }
}
