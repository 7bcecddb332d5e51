/*
 * Sets only the audience destination's link to its resource rows, since its table and columns come
 * from the shared List mapping. Deleting a destination does not cascade to those rows.
 */
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Unit.DestinationBlock;

namespace Socle.Infrastructure.Data.Configurations.Unit.DestinationBlock
{
    public class AudDestinationETC : EntityTypeConfiguration<AudDestination>
    {
        public AudDestinationETC()
        {
              this.HasMany(c => c.Resources).WithRequired(pm => pm.AudDestination).HasForeignKey(cc => cc.AudDestinationId).WillCascadeOnDelete(false);
        }
    }
}
