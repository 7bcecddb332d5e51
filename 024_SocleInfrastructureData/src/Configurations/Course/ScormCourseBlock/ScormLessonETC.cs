/*
 * Maps SCORM lessons onto the ScormLesson table. Only columns are set here, because the link to
 * the parent course is configured on the course side.
 */
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Course.ScormCourseBlock;
using System.ComponentModel.DataAnnotations.Schema;

namespace Socle.Infrastructure.Data.Configurations.Course.ScormCourseBlock
{
    public class ScormLessonETC : EntityTypeConfiguration<ScormLesson>
    {
        public ScormLessonETC()
        {
            this.ToTable("ScormLesson");
            this.HasKey(c => c.Id);
            this.Property(c => c.Id).HasColumnName("Id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // The lesson name is optional and limited to 100 characters. Link is required, and no
            // length is configured for it.
            this.Property(c => c.Name).HasColumnName("LessonName").HasMaxLength(100).IsOptional();
            this.Property(c => c.Link).HasColumnName("Link").IsRequired();
            this.Property(c => c.IdeaId).HasColumnName("IdeaId").IsOptional();
            this.Property(c => c.Requirements).HasColumnName("Requirements").IsOptional();
        }
    }
}
