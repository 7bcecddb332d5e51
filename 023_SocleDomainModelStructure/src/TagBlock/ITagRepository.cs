/*
 * Declares tag storage. Lookups return the abstract Tag, and each concrete kind and Tag itself get
 * a search and pagination pair that takes a specification such as those TagSpecification builds.
 * Factories exist for the three concrete kinds, and removal accepts any Tag.
 */
using Seedwork.DomainModel.Specifications;
using System.Collections.Generic;

namespace Socle.DomainModel.Structure.TagBlock
{
    public interface ITagRepository
    {
        Tag GetTagById(int tagId);

        /// <summary>
        /// External ids are looked up within one project.
        /// </summary>
        Tag GetTagByExternalId(string tagExternalId, int projectId);

        IEnumerable<SysTag> SearchSysTag(ISpecification<SysTag> specification);
        IPageResult<SysTag> PaginateSysTag(ISpecification<SysTag> specification);

        IEnumerable<CtgTag> SearchCtgTag(ISpecification<CtgTag> specification);
        IPageResult<CtgTag> PaginateCtgTag(ISpecification<CtgTag> specification);

        IEnumerable<KeywordTag> SearchKeywordTag(ISpecification<KeywordTag> specification);
        IPageResult<KeywordTag> PaginateKeywordTag(ISpecification<KeywordTag> specification);

        IEnumerable<Tag> SearchTag(ISpecification<Tag> specification);
        IPageResult<Tag> PaginateTag(ISpecification<Tag> specification);

        CtgTag CreateCtgTag();
        KeywordTag CreateKeywordTag();
        SysTag CreateSysTag();        
        void RemoveTag(Tag tag);
    }
}
