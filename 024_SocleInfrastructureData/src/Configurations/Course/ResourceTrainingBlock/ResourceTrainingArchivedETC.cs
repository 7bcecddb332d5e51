/*
 * Maps ResourceTrainingArchived onto the IdeaAsgnHistory table with the same column names,
 * nullability and relationships that ResourceTrainingETC gives ResourceTraining on IdeaAsgn, so
 * both entities share one row layout. Each record points to a resource through idea_id, a project
 * member through pm_id and an assigner through assigner_id, and it can also point to an event
 * through event_id.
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
    /// ResourceTrainingArchived ETC
    /// </summary>
    public class ResourceTrainingArchivedETC : EntityTypeConfiguration<ResourceTrainingArchived>
    {
        /// <summary>
        /// Initialize a new ResourceTrainingArchived ETC
        /// </summary>
        public ResourceTrainingArchivedETC()
        {

            ToTable("IdeaAsgnHistory");

            HasKey(c => c.Id);
            // ideaAsgn_id is generated by the database on insert and read back into Id.
            Property(c => c.Id).HasColumnName("ideaAsgn_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(c => c.ResourceId).HasColumnName("idea_id").IsRequired();
            Property(c => c.ProjectMemberId).HasColumnName("pm_id").IsRequired();
            Property(c => c.CreationDate).HasColumnName("cdate").IsOptional();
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

            // None of the four links cascades, so deleting a resource, member, assigner or event
            // leaves archived rows in place. WithMany() without an argument declares no collection
            // on the other side that leads back to this entity.
            this.HasRequired(c => c.Resource).WithMany().HasForeignKey(c => c.ResourceId).WillCascadeOnDelete(false);
            this.HasRequired(c => c.ProjectMember).WithMany().HasForeignKey(c => c.ProjectMemberId).WillCascadeOnDelete(false);
            this.HasRequired(v => v.Assigner).WithMany().HasForeignKey(v => v.AssignerId).WillCascadeOnDelete(false);
            // Event is optional because event_id is nullable, and a null EventId means there is no
            // event link.
            this.HasOptional(c => c.Event).WithMany().HasForeignKey(v => v.EventId).WillCascadeOnDelete(false);

            // These three properties have no column and are neither loaded nor saved, so after a
            // query they hold whatever default the entity gives them.
            Ignore(c => c.Habilitation);
            Ignore(c => c.Periodicity);
            Ignore(c => c.ExpirationDate);
        }
    }
}
