/*
 * Describes one lesson of a ScormCourse, tied to it by CourseId; Validate requires only the Link,
 * so Name and the other fields may stay null.
 */
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;

namespace Socle.DomainModel.Course.ScormCourseBlock
{
    public class ScormLesson : Entity<ScormLesson>
    {
        public int CourseId { get; set; }
        public ScormCourse ScormCourse { get; set; }
        public string Name { get; set; }
        public int? Requirements { get; set; }
        public string Link { get; set; }
        public int? IdeaId { get; set; }


        public ValidationResult Validate()
        {
            var ret = new ValidationResult();
            if (Link == null) ret.AddError("Link mandatory");
            return ret;
        }
    }
}
