/*
 * Maps join rows between resources and audience destinations onto the ListIdea table. The
 * composite key of resource id and destination id lets a resource appear at most once per
 * destination.
 */
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Unit.DestinationBlock;

namespace Socle.Infrastructure.Data.Configurations.Unit.DestinationBlock
{
    public class AudDestinationResourceETC : EntityTypeConfiguration<AudDestinationResource>
    {
        public AudDestinationResourceETC()
        {

			this.ToTable("ListIdea");

			this.HasKey(c => new { c.ResourceId, c.AudDestinationId });
			this.Property(c => c.ResourceId).HasColumnName("ideaId").IsRequired();
			this.Property(c => c.AudDestinationId).HasColumnName("listId").IsRequired();
			this.Property(c => c.CreationDate).HasColumnName("cdate").IsOptional();
            this.Property(c => c.AssignerId).HasColumnName("AssignerId").IsOptional();

            // These four properties have no column in ListIdea. EF neither loads nor saves them,
            // so they hold only what code sets in memory.
            this.Ignore(e => e.Sort);
            this.Ignore(e => e.DesiredEndDate);
            this.Ignore(e => e.ClosingDate);
            this.Ignore(e => e.OpeningDate);
            // The assigner may be absent, and deleting an assigner never cascades to these rows.
            this.HasOptional(c => c.Assigner).WithMany().HasForeignKey(c => c.AssignerId).WillCascadeOnDelete(false);
        }
    }
}
