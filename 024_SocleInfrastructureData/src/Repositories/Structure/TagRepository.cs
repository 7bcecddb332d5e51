/*
 * Gives access to tags through four sets: Tags, plus the CtgTags, SysTags and KeywordTags sets.
 * Each set has its own specification-based search and paging. Creation is offered only for the
 * three named kinds, each in its own set, while lookup by id or external id and removal go through
 * Tags. Results stay tracked in the shared context, and nothing is saved here.
 */
using System.Collections.Generic;
using System.Linq;
using Seedwork.DomainModel.Specifications;
using Seedwork.Infrastructure.EF;
using Socle.DomainModel.Structure.TagBlock;

// Socle.Infrastructure.Data.Repositories.Structure.TagRepository

namespace Socle.Infrastructure.Data.Repositories.Structure
{
    public class TagRepository : EFRepositoryBase<JaltaRelDbContext>, ITagRepository
    {
        public TagRepository(JaltaRelDbContext context) : base(context)
        {
        }

        public Tag GetTagById(int tagId)
        {
            return _context.Tags.Find(tagId);
        }

        public Tag GetTagByExternalId(string tagExternalId, int projectId)
        {
            // External ids are matched within one project, so the same external id may exist in
            // other projects. It returns null when none matches.
            return _context.Tags.FirstOrDefault(t => t.ProjectId == projectId && t.ExternalId == tagExternalId);
        }

        public IEnumerable<Tag> SearchTag(ISpecification<Tag> specification)
        {
            // Like every search here, the query runs on enumeration, not when this method returns.
            return _context.Tags.Where(specification.SatisfiedBy()).AsEnumerable();
        }

        public IPageResult<Tag> PaginateTag(ISpecification<Tag> specification)
        {
            return _context.Tags.Where(specification.SatisfiedBy()).Page(specification.PaginedBy());
        }

        public IEnumerable<SysTag> SearchSysTag(ISpecification<SysTag> specification)
        {
            return _context.SysTags.Where(specification.SatisfiedBy()).AsEnumerable();
        }

        public IPageResult<SysTag> PaginateSysTag(ISpecification<SysTag> specification)
        {
            return _context.SysTags.Where(specification.SatisfiedBy()).Page(specification.PaginedBy());
        }

        public IEnumerable<CtgTag> SearchCtgTag(ISpecification<CtgTag> specification)
        {
            return _context.CtgTags.Where(specification.SatisfiedBy()).AsEnumerable();
        }

        public IPageResult<CtgTag> PaginateCtgTag(ISpecification<CtgTag> specification)
        {
            return _context.CtgTags.Where(specification.SatisfiedBy()).Page(specification.PaginedBy());
        }

        public IEnumerable<KeywordTag> SearchKeywordTag(ISpecification<KeywordTag> specification)
        {
            return _context.KeywordTags.Where(specification.SatisfiedBy()).AsEnumerable();
        }

        public IPageResult<KeywordTag> PaginateKeywordTag(ISpecification<KeywordTag> specification)
        {
            return _context.KeywordTags.Where(specification.SatisfiedBy()).Page(specification.PaginedBy());
        }

        /// <summary>
        /// Each create method returns a proxy marked Added in its own set; it is inserted on the
        /// next save.
        /// </summary>
        public CtgTag CreateCtgTag()
        {
            var e = _context.CtgTags.Create();
            return _context.CtgTags.Add(e);
        }

        public KeywordTag CreateKeywordTag()
        {
            var e = _context.KeywordTags.Create();
            return _context.KeywordTags.Add(e);
        }

        public SysTag CreateSysTag()
        {
            var e = _context.SysTags.Create();
            return _context.SysTags.Add(e);
        }

        public void RemoveTag(Tag tag)
        {
            // The tag must be tracked by this context; Remove marks it Deleted and the row goes on
            // the next save.
            _context.Tags.Remove(tag);
        }
    }
}
