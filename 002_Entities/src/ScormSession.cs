/*
 * A session row tying a member to a course and a lesson, with a lesson mode string and a nullable
 * Id.
 */
using System;

namespace Entities
{
    public class ScormSession
    {
        [DataNames("Id")]
        public Nullable<int> Id { get; set; }
        [DataNames("PmemberId")]
        public int PmemberId { get; set; }
        [DataNames("CourseId")]
        public int CourseId { get; set; }
        [DataNames("LessonId")]
        public int LessonId { get; set; }
        [DataNames("LessonMode")]
        public string LessonMode { get; set; }

        /// <summary>
        /// Sets every property; passing null as _id builds a session with no Id.
        /// </summary>
        public ScormSession(Nullable<int> _id, int _pMemberId, int _courseId, int _lessonId, string _lessonMode)
        {
            Id = _id;
            PmemberId = _pMemberId;
            CourseId = _courseId;
            LessonId = _lessonId;
            LessonMode = _lessonMode;
        }

        public ScormSession()
        {
        }
    }
}
