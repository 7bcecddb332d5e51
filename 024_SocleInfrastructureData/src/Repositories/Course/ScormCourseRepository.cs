using System.Collections.Generic;
using System.Linq;
using Socle.DomainModel.Course.ScormCourseBlock;
using Seedwork.Infrastructure.EF;
using Seedwork.DomainModel.Specifications;

namespace Socle.Infrastructure.Data.Repositories.Course
{
    /// <summary>
    /// Represents the ScormCourse repository implements interface IScormCourseRepository
    /// </summary>
    public class ScormCourseRepository : EFRepositoryBase<JaltaRelDbContext>, IScormCourseRepository
    {       
        public ScormCourseRepository(JaltaRelDbContext context) : base(context)
        {
        }

        /// <summary>
        /// Get a ScormCourse by id
        /// </summary>
        public ScormCourse GetScormCourseById(int scormCourseId)
        {
            return this._context.ScormCourses.Find(scormCourseId);
        }

        /// <summary>
        /// Get a ScormCourse by pathDirectory
        /// </summary>
        public ScormCourse GetScormCourseByPathDirectory(string pathDirectory)
        {
            // Path directories are matched across all projects, and the first match is returned,
            // or null if none matches.
            return this._context.ScormCourses.FirstOrDefault(scorm => scorm.PathDirectory == pathDirectory);
        }

        /// <summary>
        /// Get a collection of ScormCourse considering a specification
        /// </summary>
        public IEnumerable<ScormCourse> SearchScormCourse(ISpecification<ScormCourse> specification)
        {
            return _context.ScormCourses.Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// Paginate a collection of ScormCourse 
        /// </summary>
        public IPageResult<ScormCourse> PaginateScormCourse(ISpecification<ScormCourse> specification)
        {
            // The filter runs in SQL and the specification's paging options choose the page. The
            // rows have no order set here, so pages depend on whatever order the Page extension or
            // the store applies.
            return _context.ScormCourses.Where(specification.SatisfiedBy()).Page(specification.PaginedBy());
        }

        /// <summary>
        /// Create a ScormCourse
        /// </summary>
        public ScormCourse CreateScormCourse()
        {
            var scormCourse = this._context.ScormCourses.Create();
            return this._context.ScormCourses.Add(scormCourse);
        }

        /// <summary>
        /// Remove a ScormCourse
        /// </summary>
        public void RemoveScormCourse(ScormCourse scormCourse)
        {
            this._context.ScormCourses.Remove(scormCourse);
        }

        /// <summary>
        /// Remove a ScormLesson
        /// </summary>
        public void RemoveScormLesson(ScormLesson scormLesson)
        {
            // This removes a single lesson from its own set. Removing its course does not go
            // through here.
            this._context.ScormLessons.Remove(scormLesson);
        }

        /// <summary>
        /// Create a ScormLesson
        /// </summary>
        public ScormLesson CreateScormLesson()
        {
            // The lesson is tracked as Added with no course set; the caller must link it before
            // saving.
            var scormLesson = this._context.ScormLessons.Create();
            return this._context.ScormLessons.Add(scormLesson);
        }
    }
}
