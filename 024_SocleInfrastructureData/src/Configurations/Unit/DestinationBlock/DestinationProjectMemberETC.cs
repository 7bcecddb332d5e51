/*
 * Maps links between project members and destinations onto the PMList table. Each row is keyed by
 * its own identity column, not by the pair of ids.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Unit.DestinationBlock;

namespace Socle.Infrastructure.Data.Configurations.Unit.DestinationBlock
{
    public class DestinationProjectMemberETC : EntityTypeConfiguration<DestinationProjectMember>
    {
        public DestinationProjectMemberETC()
        {
           	this.ToTable("PMList");
			this.HasKey(c => c.Id);
			this.Property(c => c.Id).HasColumnName("pml_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
			this.Property(c => c.ProjectMemberId).HasColumnName("pm_id").IsRequired();
			this.Property(c => c.DestinationId).HasColumnName("list_id").IsRequired();
			this.Property(c => c.CreationDate).HasColumnName("cdate").IsRequired();

            // This relationship sets no cascade option, unlike the other links in these mappings,
            // so delete behaviour follows the model's conventions.
            this.HasRequired(c => c.ProjectMember).WithMany().HasForeignKey(c => c.ProjectMemberId);
        }
    }
}
