/*
 * Maps ProjectMemberExtProp, a key/value extension property owned by one ProjectMember, to the
 * PMExtProp table, while ProjectMemberETC configures the cascading link over pm_id.
 */
using Socle.DomainModel.Core.ProjectBlock;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace Socle.Infrastructure.Data.Configurations.Core.ProjectBlock
{
	 
	public class ProjectMemberExtPropETC : EntityTypeConfiguration<ProjectMemberExtProp>
	{
		public ProjectMemberExtPropETC()
		{
			
			ToTable("PMExtProp");

			HasKey(c => c.Id);

			Property(c => c.Id).HasColumnName("ep_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity); // primary key

			Property(c => c.ProjectMemberId).HasColumnName("pm_id").IsRequired(); // foreign key

			Property(c => c.Key).HasColumnName("ep_key").HasMaxLength(50).IsRequired();

			// Value is capped at 255 characters, while LongValue has no length limit set.
			Property(c => c.Value).HasColumnName("ep_value").HasMaxLength(255).IsOptional();

			Property(c => c.LongValue).HasColumnName("ep_longvalue").IsOptional();
		} 
	}
}
