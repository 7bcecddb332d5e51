using Socle.DomainModel.Structure.AppConfigurationBlock;
using Seedwork.Infrastructure.EF.Extensions;

namespace Socle.Infrastructure.Data.Configurations.Structure.AppConfigurationBlock
{
    using System.Data.Entity.ModelConfiguration;

    /// <summary>
    /// Maps application settings; Code carries a unique index, so no two rows may share a Code,
    /// while a project can hold many settings rows.
    /// </summary>
    public class AppConfigurationETC : EntityTypeConfiguration<AppConfiguration>
	{
		public AppConfigurationETC()
		{
			ToTable("AppConfiguration");

			HasKey(c => c.Id);

            this.Property(c => c.Code)
                .HasMaxLength(64)
                .IsRequired().IsUnique();

			this.Property(c => c.Label)
                .HasMaxLength(128)
                .IsOptional();

			this.Property(c => c.Description)
				.HasMaxLength(512)
				.IsOptional();

			Property(c => c.Value).IsRequired();

            // Required; a project may hold several settings rows.
            Property(c=>c.ProjectId).IsRequired();
		}
	}
}
