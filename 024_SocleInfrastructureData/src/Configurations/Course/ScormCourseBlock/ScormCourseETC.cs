/*
 * Maps SCORM course parameters onto the ScormCourseParam table and sets up the one-to-many link
 * from a course to its lessons. Name and Version are required and limited to 50 and 10 characters.
 * Path, upload count, code and auto-launch may be empty.
 */
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Course.ScormCourseBlock;
using System.ComponentModel.DataAnnotations.Schema;

namespace Socle.Infrastructure.Data.Configurations.Course.ScormCourseBlock
{
    public class ScormCourseETC : EntityTypeConfiguration<ScormCourse>
    {
        public ScormCourseETC()
        {
            this.ToTable("ScormCourseParam");
            this.HasKey(c => c.Id);
            this.Property(c => c.Id).HasColumnName("Id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(c => c.Name).HasColumnName("Name").HasMaxLength(50).IsRequired();
            this.Property(c => c.ForceSuspend).HasColumnName("ForceSuspend").IsRequired();
            this.Property(c => c.Version).HasColumnName("Version").HasMaxLength(10).IsRequired();
            this.Property(c => c.PathDirectory).HasColumnName("PathDirectory").IsOptional();
            this.Property(c => c.NumberUpload).HasColumnName("NumberUpload").IsOptional();
            this.Property(c => c.Code).HasColumnName("Code").HasMaxLength(100).IsOptional();
			this.Property(c => c.AutoLaunch).HasColumnName("AutoLaunch").IsOptional(); 

            // The lessons belong to the course: each lesson's CourseId is required, and deleting a
            // course also deletes its lessons. ScormLessonETC does not configure CourseId, so this
            // is the only place the link is defined.
            this.HasMany(c => c.Lessons).WithRequired(l => l.ScormCourse).HasForeignKey(l => l.CourseId).WillCascadeOnDelete(true);
        }
    }
}
