/*
 * Maps links between events and resources onto the IdeaEvent table. The resource and event ids are
 * required columns, and the session and bean ids may be empty.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Course.EventBlock;

namespace Socle.Infrastructure.Data.Configurations.Course.EventBlock
{
    public class EventResourceETC : EntityTypeConfiguration<EventResource>
    {
        public EventResourceETC()
        {
            this.ToTable("IdeaEvent");
            this.HasKey(c => c.Id);
            this.Property(c => c.Id).HasColumnName("ie_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(c => c.ResourceId).HasColumnName("idea_id").IsRequired();
            this.Property(c => c.EventId).HasColumnName("message_id").IsRequired();
            this.Property(c => c.SessionId).HasColumnName("session_id").IsOptional();
            this.Property(c => c.BeanId).HasColumnName("bean_id").IsOptional();

            // Every row must point at a resource, but deleting a resource does not cascade to
            // these rows, so they have to be removed first. WithMany() takes no argument because
            // the resource type exposes no collection of these rows.
            this.HasRequired(c => c.Resource).WithMany().HasForeignKey(c => c.ResourceId).WillCascadeOnDelete(false);
        }
    }
}
