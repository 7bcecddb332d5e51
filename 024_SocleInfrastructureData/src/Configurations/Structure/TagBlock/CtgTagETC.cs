/*
 * Links each category tag to an optional parent through parent_category, with cascade delete off
 * so removing a parent does not remove its descendants.
 */
using Socle.DomainModel.Structure.TagBlock;
using System.Data.Entity.ModelConfiguration;

namespace Socle.Infrastructure.Data.Configurations.Structure.TagBlock
{
    public class CtgTagETC : EntityTypeConfiguration<CtgTag>
    {
        public CtgTagETC()
        {
            this.Property(c => c.AncestorId).HasColumnName("parent_category").IsOptional();
            this.HasOptional(c => c.Ancestor).WithMany(c => c.Descendants).HasForeignKey(c => c.AncestorId).WillCascadeOnDelete(false);
        }
    }
}
