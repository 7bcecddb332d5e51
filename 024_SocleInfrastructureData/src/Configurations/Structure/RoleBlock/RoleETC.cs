/*
 * Maps the Role entity onto the Role table, renaming each property to a lower-case column and
 * marking which fields may be null.
 */
using Socle.DomainModel.Structure.RoleBlock;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace Socle.Infrastructure.Data.Configurations.Structure.RoleBlock
{
    public class RoleETC : EntityTypeConfiguration<Role>
    {
        public RoleETC()
        {
            this.ToTable("Role");

            // Primary Key
            this.HasKey(c => c.Id);

            // The database assigns role_id on insert; Code and Label are required and capped at 50
            // and 120 characters.
            this.Property(c => c.Id).HasColumnName("role_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(c => c.Code).HasColumnName("code").HasMaxLength(50).IsRequired();
            this.Property(c => c.Label).HasColumnName("label").HasMaxLength(120).IsRequired();
            this.Property(c => c.Description).HasColumnName("descr").IsOptional();
        }
    }
}
