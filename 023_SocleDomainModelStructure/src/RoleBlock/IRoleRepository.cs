/*
 * Declares lookups of roles by id or by key, and creation of new roles.
 */
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Structure.RoleBlock
{
    public interface IRoleRepository
    {
        Role GetRoleById(int roleId);

        Role GetRoleByKey(string code);

        Role CreateRole();
    }
}
