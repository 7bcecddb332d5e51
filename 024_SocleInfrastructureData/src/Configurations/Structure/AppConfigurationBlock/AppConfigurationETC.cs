using Socle.DomainModel.Structure.AppConfigurationBlock;
using Seedwork.Infrastructure.EF.Extensions;

namespace Socle.Infrastructure.Data.Configurations.Structure.AppConfigurationBlock
{
    using System.Data.Entity.ModelConfiguration;

    /// <summary>
    /// Maps application settings; both Code and ProjectId carry a unique index, so each project can
    /// hold at most one settings row and no two rows may share a Code.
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

            // Being unique as well as required, a second row for the same project fails on insert
            // at the database.
            Property(c=>c.ProjectId).IsRequired().IsUnique();
		}
	}
}
