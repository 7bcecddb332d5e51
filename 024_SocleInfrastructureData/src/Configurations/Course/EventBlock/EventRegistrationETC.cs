/*
 * Maps EventRegistration rows in the EventRegistration table, where message_id holds the owning
 * event's key and pm_id holds the registering project member.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Course.EventBlock;

namespace Socle.Infrastructure.Data.Configurations.Course.EventBlock
{
    /// <summary>
    /// EventRegistration ETC
    /// </summary>
    public class EventRegistrationETC : EntityTypeConfiguration<EventRegistration>
    {
        /// <summary>
        /// Initialize a new EventRegistration ETC
        /// </summary>
        public EventRegistrationETC()
        {

            ToTable("EventRegistration");

            HasKey(c => c.Id);
            Property(c => c.Id).HasColumnName("registration_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // message_id is the same key that EventETC declares as the required foreign key of
            // Event.Registrations, so deleting the event removes its registrations.
            Property(c => c.EventId).HasColumnName("message_id").IsRequired();
            Property(c => c.ProjectMemberId).HasColumnName("pm_id").IsRequired();
            Property(c => c.CreationDate).HasColumnName("cdate").IsRequired();
            Property(c => c.StatusDate).HasColumnName("status_date").IsOptional();
            Property(c => c.Status).HasColumnName("status").IsOptional().HasMaxLength(10);
            Property(c => c.Attendance).HasColumnName("Attendance").IsOptional();

            // Cascade is off for the project member link, so removing a project member does not
            // remove its registrations through Entity Framework. WithMany() with no argument means
            // the member has no collection of registrations.
            this.HasRequired(c => c.ProjectMember).WithMany().HasForeignKey(v => v.ProjectMemberId).WillCascadeOnDelete(false);
        }
    }
}
