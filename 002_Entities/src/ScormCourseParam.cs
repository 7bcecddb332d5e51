/*
 * A SCORM course's settings row with a nullable Id, dates, AuthorId and Deleted flag, and an
 * untagged list of lessons.
 */
using System;
using System.Collections.Generic;

namespace Entities
{
    public class ScormCourseParam
    {
        /// <summary>
        /// Because Id is nullable, an instance can exist without one assigned.
        /// </summary>
        [DataNames("Id")]
        public Nullable<int> Id { get; set; }
        [DataNames("Name")]
        public string Name { get; set; }
        [DataNames("PathDirectory")]
        public string PathDirectory { get; set; }
        [DataNames("ForceSuspend")]
        public bool ForceSuspend { get; set; }
        [DataNames("Version")]
        public string Version { get; set; }
        [DataNames("NumberUpload")]
        public int NumberUpload { get; set; }
        [DataNames("Code")]
        public string Code { get; set; }
        [DataNames("AutoLaunch")]
        public bool AutoLaunch { get; set; }
        [DataNames("CreationDate")]
        public Nullable<DateTime> CreationDate { get; set; }
        [DataNames("UpdateDate")]
        public Nullable<DateTime> UpdateDate { get; set; }
        [DataNames("AuthorId")]
        public Nullable<int> AuthorId { get; set; }
        [DataNames("Deleted")]
        public Nullable<bool> Deleted { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add lessons without creating it first; it
        /// carries no DataNames tag.
        /// </summary>
        public List<ScormLesson> lessons { get; set; } = new List<ScormLesson>();
    }
}
