/*
 * Entity Framework 6 fluent mappings bind the Resource entity to the Idea table, with IdeaExtProp
 * and IdeaTag as child tables. A resource can point to a parent resource through Parent_IdeaId,
 * which forms an ancestor/descendant tree inside Idea. Tags and extension properties are owned by
 * their resource and cascade on delete. The links to author, project, ancestor and tag do not
 * cascade, so deleting those principals is left to the foreign-key rules and to the caller.
 */
using  System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Core.ProjectBlock;
using System.ComponentModel.DataAnnotations.Schema;
using Socle.Infrastructure.Data.Configurations.Core.ProjectBlock;

namespace Socle.Infrastructure.Data.Configurations.Content.ResourceBlock
{
    public class ResourceETC : EntityTypeConfiguration<Resource>
    {
        public ResourceETC()
        {
            ToTable("Idea");
            HasKey(c => c.Id);
            // idea_id is an identity column whose value EF fills in after insert.
            Property(c => c.Id)
                .HasColumnName("idea_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(c => c.ProjectId)
               .HasColumnName("project_id")
               .IsRequired();
            Property(c => c.AuthorId)
               .HasColumnName("author_id")
               .IsRequired();
            Property(c => c.CreationDate).HasColumnName("cdate").IsOptional();
            Property(c => c.Title).HasMaxLength(255).HasColumnName("title").IsOptional();
            Property(c => c.Description).HasColumnName("descr").IsOptional();
            Property(c => c.ViewCount)
                .IsRequired()
                .HasColumnName("viewcount");
            // Unlike cdate, mdate is required, so every insert must carry an UpdateDate value.
            Property(c => c.UpdateDate)
                .HasColumnName("mdate")
                .IsRequired();
            Property(c => c.FavCount)
                .HasColumnName("favcount")
                .IsRequired();
            Property(c => c.Vote)
               .HasColumnName("vote")
               .IsRequired();
            // status holds at most three characters and may be null.
            Property(c => c.Status)
                .HasColumnName("status")
                .IsOptional()
                .HasMaxLength(3);
            Property(c => c.IsHighlighted)
                .HasColumnName("highlighted")
                .IsOptional();
            Property(c => c.VoteCount)
                .HasColumnName("votecount")
                .IsOptional();
            Property(t => t.Illustration)
                .HasColumnName("illustration")
                .HasMaxLength(255)
                .IsOptional();
            Property(t => t.ExternalId)
               .HasColumnName("ext_id")
               .HasMaxLength(50)
               .IsOptional();
            Property(t => t.ExtLink)
               .HasColumnName("ext_link")
               .HasMaxLength(2083)
               .IsOptional();
            Property(t => t.IsPublished)
                .HasColumnName("Published")
                .IsOptional();
            Property(t => t.MediaId)
                .HasColumnName("MediaId")
                .IsOptional();
            Property(t => t.AncestorId)
                .HasColumnName("Parent_IdeaId")
                .IsOptional();               
            // A null AncestorId marks a root resource, and Descendants is the inverse collection.
            // With cascade off, deleting a resource that still has descendants in the database is
            // rejected by the foreign key, unless those descendants are loaded so that EF can null
            // their AncestorId.
            HasOptional(r => r.Ancestor)
                .WithMany(r=>r.Descendants)
                .HasForeignKey(r => r.AncestorId)
                .WillCascadeOnDelete(false);
            // Tags and ExtProps both require a resource and are deleted with it. Their ResourceId
            // is mapped to idea_id in each child configuration below.
            HasMany(r => r.Tags)
                .WithRequired(c =>c.Resource)
                .HasForeignKey(cc => cc.ResourceId)
                .WillCascadeOnDelete(true);
            HasMany(r => r.ExtProps)
                .WithRequired(c =>c.Resource)
                .HasForeignKey(cc => cc.ResourceId)
                .WillCascadeOnDelete(true);
            // WithMany() gives the author and project no collection back to their resources.
            // Without cascade, deleting an author or project that resources still reference fails
            // at the foreign key.
            HasRequired(r => r.Author)
                .WithMany()
                .HasForeignKey(c => c.AuthorId)
                .WillCascadeOnDelete(false);
            HasRequired(r => r.Project)
                .WithMany()
                .HasForeignKey(c => c.ProjectId)
                .WillCascadeOnDelete(false);
        }
    }

    public class ResourceExtPropETC : EntityTypeConfiguration<ResourceExtProp>
    {
        public ResourceExtPropETC()
        {
            // Uses the same key/value layout as MessageExtProp: a mandatory 20-character key, a
            // 255-character Value, and an unbounded LongValue.
            ToTable("IdeaExtProp");
            HasKey(c => c.Id);
            Property(c => c.Id)
                .HasColumnName("ep_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(c => c.ResourceId)
                .HasColumnName("idea_id")
                .IsRequired();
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

    /// <summary>
    /// Each IdeaTag row links one resource to one tag by idea_id and tag_id, and it has its own
    /// identity key, it_id.
    /// </summary>
    public class ResourceTagETC : EntityTypeConfiguration<ResourceTag>
    {
        public ResourceTagETC()
        {
            ToTable("IdeaTag");
            HasKey(c => c.Id);
            Property(c => c.Id)
                .HasColumnName("it_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(c => c.ResourceId)
                .HasColumnName("idea_id")
                .IsRequired();
            Property(c => c.TagId)
                .HasColumnName("tag_id")
                .IsRequired();
           
            // The tag side has no collection back to its links. Because cascade is off, a tag
            // cannot be deleted while IdeaTag rows still reference it.
            HasRequired(c => c.Tag)
                .WithMany()
                .HasForeignKey(cc => cc.TagId)
                .WillCascadeOnDelete(false);
        }
    }
}
