using System;
using System.Collections.Generic;
using System.ServiceModel;
using log4net;
using Unity;
using Socle.Contract.CompetencyBlock;
using Socle.Contract.EventBlock;
using Socle.Contract.ProjectBlock;
using Socle.Contract.ResourceBlock;
using Socle.Contract.ResourceTrainingBlock;
using Socle.Contract.TagBlock;
using Socle.Contract.FeatureBlock;
using Socle.Contract.OrganisationBlock;
using Socle.Contract.AppConfigurationBlock;


namespace Socle.DistributedService
{
    /// <summary>
    /// Service de tags
    /// </summary>
    public class TagService :
        AbstractDistributedService,
        ITagService
    {
        #region Instance fields

        private readonly ITagService _tagService;

        #endregion

        #region Constructors

        /// <summary>
        /// The static constructor sets the shared Logger once per type, so InvokeService failures
        /// are logged under TagService.
        /// </summary>
        static TagService()
        {
            Logger = LogManager.GetLogger(typeof(TagService));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TagService"/> class.
        /// </summary>
        public TagService()
        {
            // Resolved from the child container supplied by the base class, so the application
            // service and its repositories share that child's database context for this service
            // instance's lifetime.
            _tagService = _childContainer.Resolve<ITagService>();
        }

        #endregion

        #region Implementation of ITagService

        /// <summary>
        /// Gets the tag by id.
        /// </summary>
        /// <param name="tagId">The tag id.</param>
        /// <returns></returns>
        public TagDTO GetTagById(Int32 tagId)
        {
            // Every operation goes through InvokeService so failures become faults the same way
            // across all service methods instead of reaching the client raw.
            return InvokeService(_tagService.GetTagById, tagId);
        }

        /// <summary>
        /// Gets the tag by external id.
        /// </summary>
        /// <param name="tagExternalId">The tag external id.</param>
        /// <param name="projectId">The project id to which the tag belongs, if 0, tags from all projects will be included in the search.</param>
        /// <returns></returns>
        public TagDTO GetTagByExternalId(String tagExternalId, Int32 projectId)
        {
            // A projectId of 0 widens the search to tags of all projects rather than restricting
            // it to a project with id 0.
            return InvokeService(_tagService.GetTagByExternalId, tagExternalId, projectId);
        }

        /// <summary>
        /// Searches the tag.
        /// </summary>
        /// <param name="tagSearchDTO">The tag search DTO.</param>
        /// <returns></returns>
        public List<TagDTO> SearchTag(TagSearchDTO tagSearchDTO)
        {
            return InvokeService(_tagService.SearchTag, tagSearchDTO);
        }

        /// <summary>
        /// Searches the sys tag.
        /// </summary>
        /// <param name="tagSearchDTO">The tag search DTO.</param>
        /// <returns></returns>
        public List<SysTagDTO> SearchSysTag(TagSearchDTO tagSearchDTO)
        {
            return InvokeService(_tagService.SearchSysTag, tagSearchDTO);
        }

        /// <summary>
        /// Searches the ctg tag.
        /// </summary>
        /// <param name="tagSearchDTO">The tag search DTO.</param>
        /// <returns></returns>
        public List<ShortCtgTagDTO> SearchCtgTag(TagSearchDTO tagSearchDTO)
        {
            return InvokeService(_tagService.SearchCtgTag, tagSearchDTO);
        }

        /// <summary>
        /// Searches the keyword tag.
        /// </summary>
        /// <param name="tagSearchDTO">The tag search DTO.</param>
        /// <returns></returns>
        public List<KeywordTagDTO> SearchKeywordTag(TagSearchDTO tagSearchDTO)
        {
            return InvokeService(_tagService.SearchKeywordTag, tagSearchDTO);
        }

        /// <summary>
        /// Creates the sys tag.
        /// </summary>
        /// <param name="sysTagDTO">The sys tag DTO.</param>
        /// <returns></returns>
        public SysTagDTO CreateSysTag(SysTagDTO sysTagDTO)
        {
            return InvokeService(_tagService.CreateSysTag, sysTagDTO);
        }

        /// <summary>
        /// Creates the ctg tag.
        /// </summary>
        /// <param name="ctgTagDTO">The ctg tag DTO.</param>
        /// <returns></returns>
        public CtgTagDTO CreateCtgTag(ShortCtgTagDTO ctgTagDTO)
        {
            return InvokeService(_tagService.CreateCtgTag, ctgTagDTO);
        }

        /// <summary>
        /// Creates the keyword tag.
        /// </summary>
        /// <param name="keywordTagDTO">The keyword tag DTO.</param>
        /// <returns></returns>
        public KeywordTagDTO CreateKeywordTag(KeywordTagDTO keywordTagDTO)
        {
            return InvokeService(_tagService.CreateKeywordTag, keywordTagDTO);
        }

        /// <summary>
        /// Updates the tag.
        /// </summary>
        /// <param name="tagDTO">The tag DTO.</param>
        public void UpdateTag(TagDTO tagDTO)
        {
            // The void overload of InvokeService is used here, so only the fault handling applies
            // and nothing comes back to the caller.
            InvokeService(_tagService.UpdateTag, tagDTO);
        }

        /// <summary>
        /// Add a sub CtgTag to an existing CtgTag
        /// </summary>
        /// <param name="ctgTagId">The target CtgTag Id</param>
        /// <param name="ctgTagDTO">The subCtgTag DTO</param>
        public void AddSubCtgTag(Int32 ctgTagId, ShortCtgTagDTO ctgTagDTO)
        {
            // The target id is passed first and the new sub-tag second, matching the order of the
            // application service's signature.
            InvokeService(_tagService.AddSubCtgTag, ctgTagId, ctgTagDTO);
        }

        #endregion
    }
}
