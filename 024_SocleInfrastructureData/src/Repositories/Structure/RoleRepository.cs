/*
 * Looks up roles by key or by code and creates new ones in the shared context; there is no search,
 * paging or removal. New roles reach the database when the context is saved.
 */
using System.Linq;
using Seedwork.Infrastructure.EF;
using Socle.DomainModel.Structure.RoleBlock;

// Socle.Infrastructure.Data.Repositories.Structure.RoleRepository

namespace Socle.Infrastructure.Data.Repositories.Structure
{
    public class RoleRepository : EFRepositoryBase<JaltaRelDbContext>, IRoleRepository
    {
        public RoleRepository(JaltaRelDbContext context) : base(context)
        {
        }

        public Role GetRoleById(int roleId)
        {
            return _context.Roles.Find(roleId);
        }

        public Role GetRoleByKey(string code)
        {
            // The key is compared with Code; the method returns null when no role matches, and an
            // arbitrary one when several do.
            return _context.Roles.FirstOrDefault(r => r.Code == code);
        }

        public Role CreateRole()
        {
            var e = _context.Roles.Create();
            return _context.Roles.Add(e);
        }
    }
}
