/*
 * Converts the three tag kinds, system, category and keyword, between domain entities and DTOs,
 * and builds TagSearch queries. Reading dispatches on the entity's runtime type. Every reading
 * path ends in UpdateTagDTO, which fills the common fields and returns the same DTO so the caller
 * can cast it to the specific type. Writing picks the repository factory from the DTO's runtime
 * type, sets the creation-only fields, then applies the editable fields through UpdateTag.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Socle.Contract.TagBlock;
using Socle.DomainModel.Structure.TagBlock;
using Seedwork.CrossCutting.Extensions;

namespace Socle.Application.Adapters
{
    public class TagAdapter
    {
        #region Attributes

        private readonly ITagRepository _tagRepository;

        #endregion

        #region Constructors

        public TagAdapter(ITagRepository tagRepository)
        {
            this._tagRepository = tagRepository;
        }

        #endregion

        #region Méthodes publiques

        public SysTagDTO CreateSysTagDTO(SysTag entity)
        {
            return UpdateTagDTO(entity, new SysTagDTO()) as SysTagDTO;
        }

        public ShortCtgTagDTO CreateShortCtgTagDTO(CtgTag entity)
        {
            // Builds a CtgTagDTO but fills only the short fields, so its Descendants list stays
            // empty.
            return UpdateShortCtgTagDTO(entity, new CtgTagDTO());
        }

        public CtgTagDTO CreateCtgTagDTO(CtgTag entity)
        {
            var ctgTagDTO = new CtgTagDTO();
            // Recurses through the whole descendant tree, so the hierarchy must be finite and
            // acyclic for this call to return.
            ctgTagDTO.Descendants.AddRange(entity.Descendants.Select(d => CreateCtgTagDTO(d)));
            return UpdateShortCtgTagDTO(entity, ctgTagDTO) as CtgTagDTO;
        }

        public KeywordTagDTO CreateKeywordTagDTO(KeywordTag entity)
        {
            return UpdateTagDTO(entity, new KeywordTagDTO()) as KeywordTagDTO;
        }

        public TagDTO CreateTagDTO(Tag entity)
        {
            // Checks the runtime type in this order. A tag kind other than these three yields
            // null.
            if (entity is SysTag)
                return CreateSysTagDTO((SysTag) entity);
            if (entity is CtgTag)
                return CreateShortCtgTagDTO((CtgTag) entity);
            if (entity is KeywordTag)
                return CreateKeywordTagDTO((KeywordTag) entity);
            return null;
        }

        public ShortCtgTagDTO UpdateShortCtgTagDTO(CtgTag entity, ShortCtgTagDTO dto)
        {
            dto.AncestorId = entity.AncestorId;
            return UpdateTagDTO(entity, dto) as ShortCtgTagDTO;
        }

        public TagDTO UpdateTagDTO(Tag entity, TagDTO dto)
        {
            dto.CreationDate = entity.CreationDate;
            dto.Description = entity.Description;
            dto.Illustration = entity.Illustration;
            dto.Label = entity.Label;
            dto.Id = entity.Id;
            dto.ProjectId = entity.ProjectId;
            dto.ExternalId = entity.ExternalId;
            dto.Sort = entity.Sort;
            dto.Weight = entity.Weight;

            return dto;
        }

        public TagSearch CreateTagSearch(TagSearchDTO dto)
        {
            return new TagSearch()
                       {
                           ProjectId = dto.ProjectId,
                           ExternalId = dto.ExternalId.TrimOrNull(),
                           Match = dto.Match,
                           Ascending = dto.Ascending,
                           PageIndex = dto.PageIndex,
                           PageSize = dto.PageSize,
                           SortingPropertyName = dto.SortingPropertyName.TrimOrNull()
                       };
        }

        public Tag CreateTag(TagDTO dto)
        {
            Tag tag = null;
            // The ShortCtgTagDTO test also matches CtgTagDTO, which derives from it, so both DTO
            // types produce a category tag.
            if (dto is ShortCtgTagDTO) (tag) = _tagRepository.CreateCtgTag();

            else if (dto is SysTagDTO) (tag) = _tagRepository.CreateSysTag();

            else if (dto is KeywordTagDTO) (tag) = _tagRepository.CreateKeywordTag();

            // ProjectId, CreationDate and Sort are set only at creation, with Sort starting at 1.
            // UpdateTag never changes them.
            tag.CreationDate = DateTime.Now;
            tag.ProjectId = dto.ProjectId;
            tag.Sort = 1;
            return UpdateTag(dto, tag);
        }

        public Tag UpdateTag(TagDTO dto, Tag entity)
        {
            entity.Description = dto.Description.TrimOrNull();
            entity.Illustration = dto.Illustration.TrimOrNull();
            entity.Label = dto.Label.TrimOrNull();
            // ExternalId is copied as given, without the TrimOrNull applied to the text fields
            // above.
            entity.ExternalId = dto.ExternalId;
            return entity;
        }
        #endregion
    }
}
