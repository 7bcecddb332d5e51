/*
 * Maps ResourceTraining onto the IdeaAsgn table and links each row to a required resource, a
 * required project member and a required assigner, and optionally to an event. Column for column
 * it matches ResourceTrainingArchivedETC on IdeaAsgnHistory, so changing one mapping without the
 * other makes the two layouts differ.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Course.EventBlock;
using Socle.DomainModel.Course.ResourceTrainingBlock;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.Infrastructure.Data.Configurations;

namespace Socle.Infrastructure.Data.Configurations.Course.ResourceTrainingBlock
{
    /// <summary>
    ///  ResourceTraining ETC
    /// </summary>
    public class ResourceTrainingETC : EntityTypeConfiguration<ResourceTraining>
    {
        /// <summary>
        /// Initialize a new ResourceTraining ETC
        /// </summary>
        public ResourceTrainingETC() {

            ToTable("IdeaAsgn");

            HasKey(c => c.Id);
            Property(c => c.Id).HasColumnName("ideaAsgn_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(c => c.ResourceId).HasColumnName("idea_id").IsRequired();
            Property(c => c.ProjectMemberId).HasColumnName("pm_id").IsRequired();
            // cdate is nullable here, unlike the required cdate of Event and EventRegistration.
            Property(c => c.CreationDate).HasColumnName("cdate").IsOptional();
            // AssignerId must be set before saving because assigner_id is not nullable.
            Property(c => c.AssignerId).HasColumnName("assigner_id").IsRequired();
            Property(c => c.Status).HasColumnName("status").IsOptional().HasMaxLength(50);
            Property(c => c.StatusDate).HasColumnName("status_date").IsOptional();
            Property(c => c.Score).HasColumnName("score").IsOptional();
            Property(c => c.ScoreDate).HasColumnName("score_date").IsOptional();
            Property(c => c.ElapsedTime).HasColumnName("elapsedtime").IsOptional();
            Property(c => c.TargetDate).HasColumnName("target_date").IsOptional();
            Property(c => c.IsExcluded).HasColumnName("is_excluded").IsOptional();
            Property(c => c.EventId).HasColumnName("event_id").IsOptional();
            Property(c => c.Mandatory).HasColumnName("mandatory").IsOptional();
            
            // Each link is declared without cascade delete, so Entity Framework leaves this row
            // untouched when the referenced resource, member, assigner or event is removed.
            this.HasRequired(c => c.Resource).WithMany().HasForeignKey(c => c.ResourceId).WillCascadeOnDelete(false);
            this.HasRequired(c => c.ProjectMember).WithMany().HasForeignKey(c => c.ProjectMemberId).WillCascadeOnDelete(false);
            this.HasRequired(v => v.Assigner).WithMany().HasForeignKey(v => v.AssignerId).WillCascadeOnDelete(false);
            // A null EventId leaves the row without an event.
            this.HasOptional(c => c.Event).WithMany().HasForeignKey(v => v.EventId).WillCascadeOnDelete(false);

            // Habilitation, Periodicity and ExpirationDate are excluded from the model, so values
            // set on them are not stored in IdeaAsgn.
            Ignore(c => c.Habilitation);
            Ignore(c => c.Periodicity);
            Ignore(c => c.ExpirationDate);
      }
   }
}
