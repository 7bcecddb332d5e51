/*
 * Entity Framework 6 fluent mappings bind the Article entity to the shared Message table and its
 * key/value extension properties to MessageExtProp. Because Message also stores other kinds of
 * messages, the article mapping filters rows by two flag columns rather than giving articles their
 * own table. Extension rows point back to their article through message_id and are removed with
 * it. Each class takes effect once an instance is added to a DbModelBuilder's configurations.
 */
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Content.ArticleBlock;
using System.ComponentModel.DataAnnotations.Schema;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.Infrastructure.Data.Configurations.Core.ProjectBlock;

namespace Socle.Infrastructure.Data.Configurations.Content.ArticleBlock
{
    public class ArticleETC : EntityTypeConfiguration<Article>
    {
        public ArticleETC()
        {
            HasKey(c => c.Id);
            // Only Message rows with isArticle = 1 and isEvent = 0 are materialized as Article,
            // and EF writes those two values on insert, so the flag columns must stay unmapped as
            // Article properties.
            Map(m =>
            {
                m.ToTable("Message");
                m.Requires("isArticle").HasValue(1);
                m.Requires("isEvent").HasValue(0);
            });
            // The database generates message_id, and EF reads the new value back after
            // SaveChanges, so callers leave Id unset when inserting.
            Property(c => c.Id)
                .HasColumnName("message_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(c => c.ProjectId)
               .HasColumnName("project_id")
               .IsRequired();
            Property(c => c.AuthorId)
               .HasColumnName("author_id")
               .IsRequired();
            Property(c => c.CreationDate).HasColumnName("cdate").IsRequired();
            Property(c => c.Title).HasMaxLength(255).HasColumnName("title").IsOptional();
            Property(c => c.Content).HasColumnName("content").IsOptional();
            Property(c => c.UpdateDate)
                .HasColumnName("mdate")
                .IsOptional();
            // destination_type is capped at one character and must be present, while
            // destination_id may be null.
            Property(c => c.NotificationType)
                .HasColumnName("destination_type")
                .HasMaxLength(1)
                .IsRequired();
            Property(c => c.NotificationId)
                .HasColumnName("destination_id")
                .IsOptional();

            Property(t => t.Illustration)
                .HasColumnName("illustration")
                .HasMaxLength(255)
                .IsOptional();
            Property(t => t.ExternalId)
               .HasColumnName("ext_id")
               .HasMaxLength(50)
               .IsOptional();
            Property(t => t.AllowComments)
                .IsRequired()
                .HasColumnName("allowcomments");
            Property(t => t.IsMission)
                .HasColumnName("is_mission")
                .IsOptional();
            Property(t => t.MessageType)
                .HasColumnName("type")
                .IsOptional();
            Property(c => c.ParentId)
                .HasColumnName("ParentId")
                .IsOptional();
            // Cascade delete is declared on the relationship, so removing an article also removes
            // its MessageExtProp rows. Each extension property must have an article, because
            // WithRequired makes ArticleId non-nullable.
            HasMany(r => r.ExtProps)
                .WithRequired(c =>c.Article)
                .HasForeignKey(cc => cc.ArticleId)
                .WillCascadeOnDelete(true);
        }
    }
    public class ArticleExtPropETC : EntityTypeConfiguration<ArticleExtProp>
    {
        public ArticleExtPropETC()
        {
            ToTable("MessageExtProp");
            HasKey(c => c.Id);
            Property(c => c.Id)
                .HasColumnName("ep_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(c => c.ArticleId)
                .HasColumnName("message_id")
                .IsRequired();
            // Keys are limited to 20 characters and are mandatory. Value is capped at 255, while
            // LongValue has no maximum length set.
            Property(c => c.Key)
                .HasColumnName("ep_key")
                .IsRequired()
                .HasMaxLength(20);
            Property(c => c.Value)
                .HasColumnName("ep_value")
                .IsOptional()
                .HasMaxLength(255);
            Property(c => c.LongValue)
                .HasColumnName("ep_longvalue")
                .IsOptional();
        }
    }
}   
