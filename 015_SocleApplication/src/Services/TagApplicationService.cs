using Seedwork.CrossCutting.Extensions;
using Seedwork.DomainModel.Business;
using Seedwork.Infrastructure.Data;
using Socle.Application.Adapters;
using Socle.Contract.TagBlock;
using Socle.DomainModel.Structure.TagBlock;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Socle.Application.Services
{
    /// <summary>
    /// Provides methods to manage tags.
    /// </summary>
    public class TagApplicationService : ITagService
    {
        private readonly ITagRepository _tagRepository;
        private readonly TagAdapter _tagAdapter;
        private readonly IUnitOfWork _unitOfWork;

        public TagApplicationService(ITagRepository tagRepository, TagAdapter tagAdapter, IUnitOfWork unitOfWork)
        {
            _tagRepository = tagRepository;
            _tagAdapter = tagAdapter;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public TagDTO GetTagById(int tagId)
        {
            var entity = _tagRepository.GetTagById(tagId);
            // A missing tag surfaces as a business error keyed DATA_NOT_FOUND, carrying the type
            // name and id, rather than as a null result.
            entity.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND",
                                                nameof(Tag),
                                                tagId);
            return _tagAdapter.CreateTagDTO(entity);
        }

        /// <summary>
        /// Gets a tag by external Id.
        /// </summary>
        /// <param name="tagExternalId"></param>
        /// <param name="projectId"></param> 
        /// <returns></returns>
        public TagDTO GetTagByExternalId(string tagExternalId, int projectId)
        {
            // The id is trimmed before the null check, so a blank or whitespace-only id is
            // rejected the same way as a null one.
            tagExternalId = tagExternalId.TrimOrNull();
            tagExternalId.ThrowArgumentExceptionIfNull("tagExternalId");

            // The value is already trimmed, so trimming it again has no effect.
            var entity = _tagRepository.GetTagByExternalId(tagExternalId.TrimOrNull(), projectId);
            entity.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND",
                                                nameof(Tag),
                                                tagExternalId, projectId);
            return _tagAdapter.CreateTagDTO(entity);
        }

        /// <summary>
        /// Search tags.
        /// </summary>
        /// <param name="searchDTO">See <see cref="TagSearchDTO"/></param>
        /// <returns>A list of tags. See <see cref="TagDTO"/></returns>
        public List<TagDTO> SearchTag(TagSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var search = _tagAdapter.CreateTagSearch(searchDTO);
            // The local variable shadows the type name, so the static factory has to be reached
            // through its fully qualified name.
            var TagSpecification = Socle.DomainModel.Structure.TagBlock.TagSpecification.SearchTag(search);
            // The query is materialised with ToList, so the caller gets a fully converted list and
            // never a deferred query.
            return _tagRepository.SearchTag(TagSpecification).Select(m => _tagAdapter.CreateTagDTO(m)).ToList();
        }

        /// <summary>
        /// Search system tags.
        /// </summary>
        /// <param name="searchDTO">See <see cref="TagSearchDTO"/></param>
        /// <returns>A list of system tags. See <see cref="SysTagDTO"/></returns>
        public List<SysTagDTO> SearchSysTag(TagSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var search = _tagAdapter.CreateTagSearch(searchDTO);
            var tagSpecification = Socle.DomainModel.Structure.TagBlock.TagSpecification.SearchSysTag(search);
            return _tagRepository.SearchSysTag(tagSpecification).Select(m => _tagAdapter.CreateSysTagDTO(m)).ToList();
        }

        /// <summary>
        /// Search CTG tags.
        /// </summary>
        /// <param name="searchDTO">See <see cref="TagSearchDTO"/></param>
        /// <returns>A list of CTG tags. See <see cref="ShortCtgTagDTO"/></returns>
        public List<ShortCtgTagDTO> SearchCtgTag(TagSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var search = _tagAdapter.CreateTagSearch(searchDTO);
            var tagSpecification = Socle.DomainModel.Structure.TagBlock.TagSpecification.SearchCtgTag(search);
            return _tagRepository.SearchCtgTag(tagSpecification).Select(m => _tagAdapter.CreateShortCtgTagDTO(m)).ToList();
        }

        /// <summary>
        /// Search keyword tags.
        /// </summary>
        /// <param name="searchDTO">See <see cref="TagSearchDTO"/></param>
        /// <returns>A list of keyword tags. See <see cref="KeywordTagDTO"/></returns>
        public List<KeywordTagDTO> SearchKeywordTag(TagSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var search = _tagAdapter.CreateTagSearch(searchDTO);
            var tagSpecification = Socle.DomainModel.Structure.TagBlock.TagSpecification.SearchKeywordTag(search);
            return _tagRepository.SearchKeywordTag(tagSpecification).Select(m => _tagAdapter.CreateKeywordTagDTO(m)).ToList();
        }

        /// <summary>
        /// Updates tag.
        /// </summary>
        /// <param name="tagDTO">The tag to update. <see cref="TagDTO"/></param>
        /// <exception cref="ArgumentException" />
        /// <exception cref="BusinessException" />
        public void UpdateTag(TagDTO tagDTO)
        {
            tagDTO.ThrowArgumentExceptionIfNull("tagDTO");
            // Id is nullable on the DTO; it must be checked here because the lookup below reads
            // Id.Value.
            tagDTO.Id.ThrowArgumentExceptionIfNull("Id");

            var entity = _tagRepository.GetTagById(tagDTO.Id.Value);
            entity.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND",
                                                nameof(Tag),
                                                tagDTO.Id);

            // The DTO values are copied onto the tracked entity first, so validation runs on the
            // merged state.
            _tagAdapter.UpdateTag(tagDTO, entity);


            // Validation runs before the commit, so an invalid tag is never persisted by this
            // call.
            entity.Validate()
                    .ThrowBusinessExceptionIfError();

            _unitOfWork.Commit();
        }

        /// <summary>
        /// Adds a new sub CTG tag to a CTG tag.
        /// </summary>
        /// <param name="ctgTagId">Id of the parent CTG tag.</param>
        /// <param name="subCtgTagDTO">Tag to add.<see cref="ShortCtgTagDTO"/></param>
        /// <exception cref="ArgumentException" />
        /// <exception cref="BusinessException" />
        public void AddSubCtgTag(int ctgTagId, ShortCtgTagDTO subCtgTagDTO)
        {
            subCtgTagDTO.ThrowArgumentExceptionIfNull("subCtgTagDTO");
            // A sub-tag must be new, so a DTO that already carries an Id is rejected instead of
            // being re-parented.
            subCtgTagDTO.Id.ThrowArgumentExceptionIfNotNull("Id");

            // The cast gives null when the id belongs to a tag that is not a CtgTag, so a tag of
            // another kind is reported as DATA_NOT_FOUND under the CtgTag name.
            var entity = _tagRepository.GetTagById(ctgTagId) as CtgTag;
            entity.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND",
                                                nameof(CtgTag),
                                                ctgTagId);

            CtgTag subCtgTag = _tagAdapter.CreateTag(subCtgTagDTO) as CtgTag;
            // The parent validates the child before it is attached, so a rejected child leaves the
            // tree unchanged.
            entity.ValidateAddDescendant(subCtgTag)
                  .ThrowBusinessExceptionIfError();
            
            entity.AddDescendant(subCtgTag);

            _unitOfWork.Commit();
        }

        /// <summary>
        /// Creates a new system tag.
        /// </summary>
        /// <param name="sysTagDTO">Tag to add. <see cref="SysTagDTO"/></param>
        /// <returns>Added tag. <see cref="SysTagDTO"/></returns>
        /// <exception cref="ArgumentException" />
        /// <exception cref="BusinessException" />
        public SysTagDTO CreateSysTag(SysTagDTO sysTagDTO)
        {
            sysTagDTO.ThrowArgumentExceptionIfNull("sysTagDTO");
            // Creation requires an empty Id; the id is assigned when the record is stored.
            sysTagDTO.Id.ThrowArgumentExceptionIfNotNull("Id");

            var sysTag = _tagAdapter.CreateTag(sysTagDTO) as SysTag;

            sysTag.Validate()
                  .ThrowBusinessExceptionIfError();

            // The DTO is built after the commit, so the returned object reflects the state after
            // saving.
            _unitOfWork.Commit();
      
            return _tagAdapter.CreateSysTagDTO(sysTag);
        }

        /// <summary>
        /// Creates a new CTG tag.
        /// </summary>
        /// <param name="ctgTagDTO">Tag to add. <see cref="ShortCtgTagDTO"/></param>
        /// <returns>Added tag. <see cref="CtgTagDTO"/></returns>
        /// <exception cref="ArgumentException" />
        /// <exception cref="BusinessException" />
        public CtgTagDTO CreateCtgTag(ShortCtgTagDTO ctgTagDTO)
        {
            ctgTagDTO.ThrowArgumentExceptionIfNull("ctgTagDTO");
            ctgTagDTO.Id.ThrowArgumentExceptionIfNotNull("Id");

            CtgTag ctgTag = _tagAdapter.CreateTag(ctgTagDTO) as CtgTag;

            // The cast gives null if the adapter produces some other tag type, and the Validate
            // call then throws a NullReferenceException.
            ctgTag.Validate()
                  .ThrowBusinessExceptionIfError();

            _unitOfWork.Commit();

            return _tagAdapter.CreateCtgTagDTO(ctgTag);
        }

        /// <summary>
        /// Creates a new keyword tag.
        /// </summary>
        /// <param name="keywordTagDTO">Tag to add <see cref="KeywordTagDTO"/></param>
        /// <returns>Added tag. <see cref="KeywordTagDTO"/></returns>
        /// <exception cref="ArgumentException" />
        /// <exception cref="BusinessException" />
        public KeywordTagDTO CreateKeywordTag(KeywordTagDTO keywordTagDTO)
        {
            keywordTagDTO.ThrowArgumentExceptionIfNull("keywordTagDTO");
            keywordTagDTO.Id.ThrowArgumentExceptionIfNotNull("Id");

            KeywordTag keywordTag = _tagAdapter.CreateTag(keywordTagDTO) as KeywordTag;

            keywordTag.Validate()
                      .ThrowBusinessExceptionIfError();

            _unitOfWork.Commit();

            return _tagAdapter.CreateKeywordTagDTO(keywordTag);
        }
    }
}
