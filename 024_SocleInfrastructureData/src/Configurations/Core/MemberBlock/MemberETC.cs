/*
 * Maps the Member entity to the Member table for Entity Framework code-first, renaming each
 * property to a short column name and setting lengths and nullability. The configuration only
 * takes effect once it is added to the model builder.
 */
using Socle.DomainModel.Core.MemberBlock;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace Socle.Infrastructure.Data.Configurations.Core.MemberBlock
{
	public class MemberETC : EntityTypeConfiguration<Member>
	{
		public MemberETC()
		{
			ToTable("Member");
			HasKey(c => c.Id); // primary key

			// The database assigns member_id on insert, and ProjectMember's member_id foreign key
			// points at this value.
			Property(c => c.Id).HasColumnName("member_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
			Property(c => c.ExternalId).HasColumnName("member_extid").HasMaxLength(50).IsOptional();
			// Email is NOT NULL and at most 120 characters, so a null or longer value fails
			// validation when changes are saved.
			Property(c => c.Email).HasColumnName("email").HasMaxLength(120).IsRequired(); 
			Property(c => c.LastName).HasMaxLength(255).HasColumnName("lname").IsOptional(); 
			Property(c => c.FirstName).HasMaxLength(120).HasColumnName("fname").IsOptional(); 
			Property(c => c.Country).HasMaxLength(2).HasColumnName("country").IsOptional();
			Property(c => c.Culture).HasMaxLength(10).HasColumnName("culture").IsOptional();
			// No maximum length is set for bio, unlike the other text columns here.
			Property(c => c.Bio).HasColumnName("bio").IsOptional();
			Property(c => c.Twitter).HasMaxLength(255).HasColumnName("twitter").IsOptional();
			Property(c => c.Website).HasMaxLength(255).HasColumnName("website").IsOptional();
			Property(c => c.CreationDate).HasColumnName("cdate").IsOptional();
			Property(c => c.LastConnection).HasColumnName("lastconn").IsOptional();
			Property(c => c.CKey).HasColumnName("ckey").IsRequired();
			Property(c => c.EmailNotification).HasColumnName("notification").IsOptional();
            Property(c => c.UseCustomAvatar).HasColumnName("usecustomavatar").IsOptional();
            Property(c => c.AvatarFileName).HasMaxLength(255).HasColumnName("avatarfilename").IsOptional();
		} 
	}
}
