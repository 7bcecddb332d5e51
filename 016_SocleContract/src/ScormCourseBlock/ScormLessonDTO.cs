/*
 * One lesson of a SCORM course, tied to its course through CourseId. It is a flat record with no
 * base type and no nested objects.
 */
using System.Runtime.Serialization;

namespace Socle.Contract.ScormCourseBlock
{
    [DataContract]
    public class ScormLessonDTO
    {
        [DataMember]
        public int? Id { get; set; }

        [DataMember]
        public int? CourseId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int? Requirements { get; set; }

        [DataMember]
        public string Link { get; set; }

        [DataMember]
        public int? IdeaId { get; set; }
    }
}
