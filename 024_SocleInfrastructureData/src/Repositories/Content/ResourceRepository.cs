using System.Collections.Generic;
using System.Linq;
using Socle.DomainModel.Content.ResourceBlock;
using Seedwork.Infrastructure.EF;
using Seedwork.DomainModel.Specifications;

namespace Socle.Infrastructure.Data.Repositories.Content
{
    /// <summary>
    /// Represents the Resource repository implements interface IResourceRepository
    /// </summary>
    public class ResourceRepository : EFRepositoryBase<JaltaRelDbContext>, IResourceRepository
    {       
        public ResourceRepository(JaltaRelDbContext context) : base(context)
        {
        }

        /// <summary>
        /// Get a Resource by id
        /// </summary>
        public Resource GetResourceById(int ideaId)
        {
            // Resources live in the Ideas set; Find looks at tracked entities first and returns
            // null if the id is absent.
            return this._context.Ideas.Find(ideaId);
        }

        /// <summary>
        /// Get a Resource by externalId and projectId
        /// </summary>
        public Resource GetresourceByExternalId(string ideaExternalId, int projectId)
        {
            // The match needs both the external id and the project. With several matches, the
            // first one is returned.
            return this._context.Ideas.FirstOrDefault(o => o.ExternalId == ideaExternalId && o.ProjectId == projectId);
        }

        /// <summary>
        /// Get a collection of Resources considering a specification
        /// </summary>
        public IEnumerable<Resource> SearchResource(ISpecification<Resource> specification)
        {
            return _context.Ideas.Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// Create a Resource
        /// </summary>
        public Resource CreateResource()
        {
            var idea = this._context.Ideas.Create();
            return this._context.Ideas.Add(idea);
        }
    }
}
