/*
 * Maps extended event properties onto the MessageExtProp table. Each row gets a database-generated
 * identity key and must refer to its event through message_id.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Course.EventBlock;

namespace Socle.Infrastructure.Data.Configurations.Course.EventBlock
{
    public class EventExtPropETC : EntityTypeConfiguration<EventExtProp>
    {
        public EventExtPropETC()
        {
            this.ToTable("MessageExtProp");
            this.HasKey(c => c.Id);
            this.Property(c => c.Id).HasColumnName("ep_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(c => c.EventId).HasColumnName("message_id").IsRequired();
            this.Property(c => c.Key).HasMaxLength(20).HasColumnName("ep_key").IsRequired();
            // Value is capped at 255 characters. No length is configured for LongValue, so its
            // size follows the provider's default for that property type.
            this.Property(c => c.Value).HasMaxLength(255).HasColumnName("ep_value").IsOptional();
            this.Property(c => c.LongValue).HasColumnName("ep_longvalue").IsOptional();
        }
    }
}
