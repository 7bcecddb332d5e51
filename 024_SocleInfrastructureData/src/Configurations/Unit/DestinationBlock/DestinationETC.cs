/*
 * Maps every destination subtype onto the single List table using table-per-hierarchy inheritance,
 * where the is_system column tells EF which subtype a row is. Key, columns and the project-member
 * link are set once on the base type, so both subtypes share them.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Unit.DestinationBlock;

namespace Socle.Infrastructure.Data.Configurations.Unit.DestinationBlock
{
    public class DestinationETC : EntityTypeConfiguration<Destination>
    {
        public DestinationETC()
        {
           	this.ToTable("List");		
			// A row with is_system false loads as AudDestination, and a row with true loads as
			// SysDestination. When saving, EF writes is_system from the object's subtype.
			this.Map<AudDestination>(m => {m.ToTable("List");
										m.Requires("is_system").HasValue(false);
			});
			this.Map<SysDestination>(m => {	m.ToTable("List");
										m.Requires("is_system").HasValue(true);
			});
			
			this.HasKey(c => c.Id);
			this.Property(c => c.Id).HasColumnName("list_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
			this.Property(c => c.ExternalId).HasMaxLength(50).HasColumnName("ext_id").IsOptional();
			this.Property(c => c.Title).HasMaxLength(50).HasColumnName("title").IsRequired();
			this.Property(c => c.Description).HasMaxLength(255).HasColumnName("descr").IsOptional();
			this.Property(c => c.AuthorId).HasColumnName("author_id").IsOptional();
			this.Property(c => c.CreationDate).HasColumnName("cdate").IsRequired();
			this.Property(c => c.ProjectId).HasColumnName("project_id").IsRequired();

            // Each member link requires its destination. Deleting a destination does not remove
            // those links, so they must go first.
            this.HasMany(c => c.ProjectMembers).WithRequired(pm => pm.Destination).HasForeignKey(cc => cc.DestinationId).WillCascadeOnDelete(false);
        }
    }
}
