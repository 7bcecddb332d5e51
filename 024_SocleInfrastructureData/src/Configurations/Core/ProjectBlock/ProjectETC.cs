/*
 * Maps the Project entity to the Project table, renaming properties to column names, bounding text
 * lengths and marking which columns may be null. It also sets up the one-to-many link from a
 * project to its ProjectMembers, with ProjectId as the foreign key. That link cascades, so
 * deleting a project removes its member rows, and through ProjectMemberETC their extension
 * properties as well.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.Infrastructure.Data.Configurations.Core.ProjectBlock
{
    

    public class ProjectETC : EntityTypeConfiguration<Project>
    {
        public ProjectETC()
        {
            ToTable("Project");

            HasKey(c => c.Id); // primary key

            // Identity: the database generates project_id on insert, so a new Project's Id is only
            // known after saving.
            Property(c => c.Id).HasColumnName("project_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // owner_id is a plain required column, and no relationship to another entity is
            // configured for it here.
            Property(c => c.OwnerId).HasColumnName("owner_id").IsRequired();

            Property(c => c.Title).HasColumnName("title").HasMaxLength(120).IsRequired();
            Property(c => c.ShortDescription).HasColumnName("short_description").HasMaxLength(255).IsOptional();
            Property(c => c.LongDescription).HasColumnName("long_description").IsOptional();
            Property(c => c.Logo).HasColumnName("logo").HasMaxLength(255).IsOptional();
            // Unlike Member's creation date, this one is required, so cdate is NOT NULL.
            Property(c => c.CreationDate).HasColumnName("cdate").IsRequired();
            Property(c => c.StorageLocation).HasColumnName("storagelocation").HasMaxLength(1000).IsOptional();
            Property(c => c.TwitterAccount).HasColumnName("twitteraccount").HasMaxLength(255).IsOptional();
            Property(c => c.TwitterPassword).HasColumnName("twitterpwd").HasMaxLength(255).IsOptional();
            Property(c => c.NotifyByEmail).HasColumnName("emailnotification").IsOptional();
            Property(c => c.IncomingEmail).HasColumnName("incomingemail").HasMaxLength(120).IsOptional();
            Property(c => c.SyndFeedKey).HasColumnName("syndfeedkey").HasMaxLength(120).IsOptional();
            Property(c => c.EnableRssFeed).HasColumnName("rssfeed").IsOptional();
            Property(c => c.Disabled).HasColumnName("disabled").IsOptional();
            Property(c => c.DisabledDate).HasColumnName("ddate").IsOptional();
            Property(c => c.css).HasColumnName("css").HasMaxLength(255).IsOptional();
            // The three Twitter OAuth values have separate limits: the verifier allows only 50
            // characters, while the token and its secret allow 255.
            Property(c => c.TwitterOAuthToken).HasColumnName("twitteroauthtoken").HasMaxLength(255).IsOptional();
            Property(c => c.TwitterOAuthVerifier).HasColumnName("twitteroauthverifier").HasMaxLength(50).IsOptional();
            Property(c => c.TwitterOAuthTokenSecret).HasColumnName("twitteroauthtokensecret").HasMaxLength(255).IsOptional();
            // Both template ids are mapped as plain nullable columns, with no navigation or
            // foreign key configured for them.
            Property(c => c.InvitationEmailTemplateId).HasColumnName("invitationEmailTemplate").IsOptional();
            Property(c => c.DigestEmailTemplateId).HasColumnName("digestEmailTemplate").IsOptional();
            Property(c => c.HasGuestAccess).HasColumnName("guestaccess").IsOptional();
            Property(c => c.HasAgreement).HasColumnName("agreement").IsOptional();
            Property(c => c.Version).HasColumnName("Version").HasMaxLength(10).IsOptional();
            Property(c => c.Domain).HasColumnName("Domain").IsOptional();
            Property(c => c.Kind).HasColumnName("Kind").IsOptional();

            // A project can have one or more ProjectMembers
            HasMany(c => c.ProjectMembers)
                .WithRequired(pm => pm.Project)
                .HasForeignKey(cc => cc.ProjectId)
                .WillCascadeOnDelete(true);

        }
    }
}
