/*
 * Builds ScormCourse entities from a parsed ScormModule and maps courses and their lessons to
 * DTOs. CreateScormCourse takes blank course and lesson objects from the repository. It creates
 * one lesson per module resource, naming and linking it from the organization lesson whose
 * Identifier matches. The DTO direction copies the course scalars through
 * UpdateShortScormCourseDTO, then appends a flat lesson DTO for each lesson.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Socle.Contract.ScormCourseBlock;
using Socle.CrossCutting.Content;
using Socle.DomainModel.Course.ScormCourseBlock;
using Seedwork.CrossCutting.Extensions;

namespace Socle.Application.Adapters
{
    public class ScormCourseAdapter
    {
        #region Attributes

        private readonly IScormCourseRepository _scormCourseRepository;

        #endregion

        #region Constructors

        public ScormCourseAdapter(IScormCourseRepository scormCourseRepository)
        {
            this._scormCourseRepository = scormCourseRepository;
        }

        #endregion

        #region Méthodes publiques

        public ScormCourseDTO CreateScormCourseDTO(ScormCourse entity)
        {
            var dto = UpdateShortScormCourseDTO(entity, new ScormCourseDTO()) as ScormCourseDTO;
            dto.Lessons.AddRange(entity.Lessons.Select(l => CreateScormLessonDTO(l)));
            return dto;
        }

        public ScormLessonDTO CreateScormLessonDTO(ScormLesson entity)
        {
            return
                new ScormLessonDTO()
                    {
                        CourseId = entity.CourseId,
                        Id = entity.Id,
                        IdeaId = entity.IdeaId,
                        Link = entity.Link,
                        Name = entity.Name,
                        Requirements = entity.Requirements
                    };
        }

        public ScormCourse CreateScormCourse(ScormModule scormModule, int projectMemberId)
        {
            var scormCourse = _scormCourseRepository.CreateScormCourse();
            // The course name stays null when there are no organizations or the first one has no
            // title.
            scormCourse.Name = scormModule.Organizations.FirstOrDefault()?.Title?.TrimOrNull();
            scormCourse.ForceSuspend = true;
            scormCourse.Version = scormModule?.Version?.TrimOrNull();
            scormCourse.NumberUpload = 1;
            scormCourse.PathDirectory = scormModule.MediaPath;
            scormCourse.AutoLaunch = true;
            // This query is lazy and runs again for each resource lookup below. Lessons from all
            // organizations are searched together.
            var lessons = scormModule.Organizations.SelectMany(o => o.Lessons);
            foreach (var scormResource in scormModule.Resources)
            {
                // Lessons are driven by resources, not organization entries. A resource with no
                // matching Identifier still gets a lesson, and when identifiers repeat, the first
                // match wins.
                var lessonToLinks = lessons.FirstOrDefault(p => p.Identifier == scormResource.Identifier);
                var lesson = _scormCourseRepository.CreateScormLesson();
                // Without a match, the name falls back to the course name plus a suffix; a course
                // named Intro gives "Intro no lesson name".
                lesson.Name = lessonToLinks?.Title ?? (scormCourse.Name + " no lesson name");
                // A null Parameter concatenates as empty. Href index.html with Parameter ?page=2
                // gives index.html?page=2, and with no matching lesson the link is just
                // index.html.
                lesson.Link = scormResource.Href + lessonToLinks?.Parameter;
                scormCourse.Lessons.Add(lesson);
            }
            return scormCourse;
        }

        public ShortScormCourseDTO UpdateShortScormCourseDTO(ScormCourse entity, ShortScormCourseDTO dto)
        {
            dto.AutoLaunch = entity.AutoLaunch;
            dto.Code = entity.Code;
            dto.ForceSuspend = entity.ForceSuspend;
            dto.Id = entity.Id;
            dto.Name = entity.Name;
            dto.NumberUpload = entity.NumberUpload;
            dto.PathDirectory = entity.PathDirectory;
            dto.Version = entity.Version;
            return dto;
        }

        #endregion
    }
}
