/*
 * Maps the Event entity onto the shared Message table for Entity Framework 6, giving each property
 * its column name, nullability and length limit. Only rows whose isArticle column is 0 and whose
 * isEvent column is 1 are read as events, so events can share the table with other kinds of
 * message. The constructor also declares three child collections whose rows are deleted together
 * with their event. EventRegistrationETC maps the registration side of one of them.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Course.EventBlock;

namespace Socle.Infrastructure.Data.Configurations.Course.EventBlock
{
    /// <summary>
    /// Event ETC
    /// </summary>
    public class EventETC : EntityTypeConfiguration<Event>
    {
        /// <summary>
        /// Initialize a new Event ETC
        /// </summary>
        public EventETC()
        {

            ToTable("Message");

            HasKey(c => c.Id);
            // The two Requires conditions both filter queries and are written on insert. A new
            // Event is saved with isArticle = 0 and isEvent = 1, and a row with isArticle = 1 is
            // never materialized as an Event.
            Map<Event>(m =>
                {
                    m.ToTable("Message");
                    m.Requires("isArticle").HasValue(0);
                    m.Requires("isEvent").HasValue(1);
                });
            // The database assigns message_id on insert, and Entity Framework reads it back into
            // Id after saving, so Id need not be set beforehand.
            Property(c => c.Id).HasColumnName("message_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(c => c.ProjectId).HasColumnName("project_id").IsRequired();
            Property(c => c.AuthorId).HasColumnName("author_id").IsRequired();
            Property(c => c.CreationDate).HasColumnName("cdate").IsRequired();
            Property(c => c.Title).HasColumnName("title").IsOptional().HasMaxLength(255);
            Property(c => c.Content).HasColumnName("content").IsOptional();
            Property(c => c.UpdateDate).HasColumnName("mdate").IsOptional();
            // destination_type holds at most one character and cannot be null.
            Property(c => c.NotificationType).HasColumnName("destination_type").HasMaxLength(1).IsRequired();
            Property(c => c.NotificationId).HasColumnName("destination_id").IsOptional();
            Property(c => c.Illustration).HasColumnName("illustration").IsOptional().HasMaxLength(255);
            Property(c => c.ExternalId).HasColumnName("ext_id").IsOptional().HasMaxLength(50);
            Property(c => c.IsMission).HasColumnName("is_mission").IsOptional();
            Property(c => c.MessageType).HasColumnName("type").IsOptional();

            #region EventProps

            // From here on the columns belong only to events, and all of them are nullable.
            Property(c => c.ParentId).HasColumnName("ParentId").IsOptional();
            Property(c => c.StartDate).HasColumnName("startdate").IsOptional();
            Property(c => c.EndDate).HasColumnName("enddate").IsOptional();
            Property(c => c.EventType).HasColumnName("event_type").IsOptional().HasMaxLength(10);
            Property(c => c.EventCapacity).HasColumnName("event_capacity").IsOptional();
            Property(c => c.Location).HasColumnName("location").IsOptional().HasMaxLength(255);
            Property(c => c.ReminderOn).HasColumnName("reminder").IsOptional();
            Property(c => c.ReminderUnit).HasColumnName("reminder_unit").IsOptional().HasMaxLength(5);
            Property(c => c.ReminderValue).HasColumnName("reminder_value").IsOptional();
            Property(c => c.IsHighlighted).HasColumnName("highlighted").IsOptional();
            Property(c => c.HighlightedFrom).HasColumnName("highlighted_from").IsOptional();
            Property(c => c.HighlightedTo).HasColumnName("highlighted_to").IsOptional();
            Property(c => c.SpocSessionSectionId).HasColumnName("SpocSessionSectionId").IsOptional();
            // Deleting an event cascades to its ExtProps and its Registrations, each of which is
            // linked by its own EventId.
            this.HasMany(c => c.ExtProps).WithRequired(c => c.Event).HasForeignKey(cc => cc.EventId).WillCascadeOnDelete(true);
            this.HasMany(c => c.Registrations).WithRequired(c => c.Event).HasForeignKey(v => v.EventId).WillCascadeOnDelete(true);
            // No foreign key is named here, so Entity Framework finds it by convention.
            this.HasMany(c => c.EventResources).WithRequired(e => e.Event).WillCascadeOnDelete(true);

            #endregion
        }
    }
}
