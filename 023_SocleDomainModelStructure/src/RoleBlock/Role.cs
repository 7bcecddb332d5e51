/*
 * Defines a role as a code, a label and a description on top of the shared entity base, with no
 * validation of its own.
 */
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;

namespace Socle.DomainModel.Structure.RoleBlock
{
    public class Role : Entity<Role>
    {
        public virtual string Code { get; set; }

        public virtual string Label { get; set; }

        public virtual string Description { get; set; }   

        public Role() : base()
        {
        }
    }
}
