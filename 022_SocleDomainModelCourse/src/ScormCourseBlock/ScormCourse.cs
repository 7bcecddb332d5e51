/*
 * Describes an uploaded SCORM course package with its launch settings and its lessons.
 */
using System;
using System.Collections.Generic;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;

namespace Socle.DomainModel.Course.ScormCourseBlock
{
    public class ScormCourse : Entity<ScormCourse>
    {
        public string Name { get; set; }
        public string PathDirectory { get; set; }
        public bool? ForceSuspend { get; set; }
        public string Version { get; set; }
        public int? NumberUpload { get; set; }
        public string Code { get; set; }
        public bool? AutoLaunch { get; set; }
        public virtual ICollection<ScormLesson> Lessons { get; set; }


        /// <summary>
        /// Name, ForceSuspend and Version are mandatory and each missing one adds its own error;
        /// the other fields may stay null.
        /// </summary>
        public ValidationResult Validate()
        {
            var ret = new ValidationResult();
            if (Name == null) ret.AddError("Name mandatory");
            if (ForceSuspend == null) ret.AddError("ForceSuspend mandatory");
            if (Version == null) ret.AddError("Version mandatory");
            return ret;
        }
    }
}
