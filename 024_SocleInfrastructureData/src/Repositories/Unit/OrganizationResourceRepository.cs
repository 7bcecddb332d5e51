/*
 * Looks up and adds organisation-resource links in the EF context: by resource id alone, or by
 * organisation and resource together. Add gives each new link the next Sort number. Changes are
 * only staged on the context and are not saved here.
 */
using Seedwork.Infrastructure.EF;
using Socle.DomainModel.Unit.OrganisationBlock;
using System.Collections.Generic;
using System.Linq;


namespace Socle.Infrastructure.Data.Repositories.Unit
{
    public class OrganizationResourceRepository : EFRepositoryBase<JaltaRelDbContext>, IOrganizationResourceRepository
    {
        #region Constructor

        public OrganizationResourceRepository(JaltaRelDbContext context) : base(context)
        { }
        #endregion Constructor

        #region IOrganisationResourceRepository Members
        /// <summary>
        /// Searches the organisation resource.
        /// </summary>
        /// <param name="resourceId">The resource id.</param>
        /// <returns></returns>
        public IEnumerable<OrganisationResource> SearchOrganisationResource(int resourceId)
        {
            // The query is deferred and runs when the caller enumerates it.
            return _context.OrganisationResources.Where(x => x.ResourceId == resourceId);
        }

        /// <summary>
        /// Gets the specified organisation resource.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="resourceId">The resource id.</param>
        /// <returns>A OrganisationResource</returns>
        public OrganisationResource Get(int organisationId, int resourceId)
        {
            // Returns null when no link matches the pair; if several match, only the first is
            // returned.
            return _context.OrganisationResources.Where(x => x.ResourceId == resourceId && x.OrganisationId == organisationId).FirstOrDefault();
        }


        /// <summary>
        /// Explicit interface implementation, so callers must hold an
        /// IOrganizationResourceRepository reference to call it.
        /// </summary>
        void IOrganizationResourceRepository.Add(int organizationId, int resourceId, int assignerId)
        {
            // Sort is the highest Sort across all organisation resources, not only this
            // organisation's, plus one. For example, a maximum of 7 gives 8, and an empty table or
            // all-null Sorts gives 1.
            _context.OrganisationResources.Add(new OrganisationResource
            {
                Sort = (_context.OrganisationResources.Max(d => d.Sort) ?? 0) + 1,
                OrganisationId = organizationId,
                CreationDate = System.DateTime.Now,
                AssignerId = assignerId,
                ResourceId = resourceId,
            });
        }
        #endregion
    }
}
