/*
 * One lesson of a SCORM course, with its link, course and requirement ids, and a CurrentStatus
 * that carries no DataNames tag.
 */
using System;

namespace Entities
{
    public class ScormLesson
    {
        [DataNames("Id")]
        public int Id { get; set; }
        [DataNames("LessonName")]
        public string Name { get; set; }

        [DataNames("CourseId")]
        public int CourseId { get; set; }
        /// <summary>
        /// Requirements and IdeaId are nullable ints, so either may be absent.
        /// </summary>
        [DataNames("Requirements")]
        public Nullable<int> Requirements { get; set; }
        [DataNames("Link")]
        public string Link { get; set; }
        [DataNames("IdeaId")]
        public Nullable<int> IdeaId { get; set; }
        [DataNames("Disabled")]
        public Nullable<bool> Disabled { get; set; }
        public string CurrentStatus { get; set; }

        public ScormLesson() { }

        /// <summary>
        /// Sets five fields; Id stays 0, and Disabled and CurrentStatus stay null.
        /// </summary>
        public ScormLesson(string _name, int _courseId, Nullable<int> _requirements, string _link, Nullable<int> _ideaId)
        {
            Name = _name;
            CourseId = _courseId;
            Requirements = _requirements;
            Link = _link;
            IdeaId = _ideaId;
        }
    }
}
