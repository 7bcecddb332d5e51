/*
 * Role response shapes: RootListRoles wraps Roles.Items for list calls, RootRoles wraps one Role,
 * and Role carries only Id and Name.
 */
using System.Collections;
using System.Collections.Generic;

namespace SeedworkInfrastructure.Lucca.Object
{
    public class RootListRoles
    {
        public Roles Data { get; set; }
    }

    public class Roles
    {
        public IEnumerable<Role> Items { get; set; }
    }

    public class RootRoles
    {
        public Role Data { get; set; }
    }

    public class Role
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
