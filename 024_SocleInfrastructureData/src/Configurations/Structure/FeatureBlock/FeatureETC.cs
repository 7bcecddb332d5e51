/*
 * Maps the Feature entity onto the Feature table, keeping column names from property names and
 * setting length limits and required flags.
 */
using Socle.DomainModel.Structure.FeatureBlock;
using System.Data.Entity.ModelConfiguration;
using Seedwork.Infrastructure.EF.Extensions;

namespace Socle.Infrastructure.Data.Configurations.Structure.FeatureBlock
{
    public class FeatureETC : EntityTypeConfiguration<Feature>
    {
        public FeatureETC()
        {
            this.ToTable("Feature");

            // Primary Key
            this.HasKey(c => c.Id);
            
            // Code is required, capped at 64 characters and passed to the IsUnique extension;
            // Description is the only optional property of the mapping.
            this.Property(c => c.Code).HasMaxLength(64).IsRequired().IsUnique();
            this.Property(c => c.Label).HasMaxLength(128).IsRequired();
            this.Property(c => c.Description).HasMaxLength(512).IsOptional();
            this.Property(c => c.Enabled).IsRequired();
            this.Property(c => c.ProjectId).IsRequired();
        }
    }
}
