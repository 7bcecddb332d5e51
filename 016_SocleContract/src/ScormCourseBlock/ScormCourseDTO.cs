/*
 * Full SCORM course contract: the short course fields plus its lessons. The constructor starts the
 * lesson list empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.ScormCourseBlock
{
    [DataContract]
    public class ScormCourseDTO : ShortScormCourseDTO
    {
        [DataMember]
        public List<ScormLessonDTO> Lessons { get; set; }


        public ScormCourseDTO() {
            this.Lessons = new List<ScormLessonDTO>();
        }
    }
}
