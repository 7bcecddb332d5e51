/*
 * Unpacks SCORM zip packages into a shared module folder after checking their organizations, and
 * offers a course creation check.
 */
using System.Configuration;
using System.Linq;
using Seedwork.DomainModel.Business;
using Socle.CrossCutting.Content;


namespace Socle.DomainModel.Course.ScormCourseBlock
{
    public class ScormCourseDomainService
    {
        private readonly IScormCourseRepository _scormCourseRepository;
        /// <summary>
        /// Read once when the type initializes. A missing FILER_PATH setting is null, which string
        /// concatenation treats as empty, leaving the relative path scorm\modules\.
        /// </summary>
        static string ScormMediaPath = ConfigurationManager.AppSettings["FILER_PATH"] + "scorm\\modules\\";


        public ScormCourseDomainService(IScormCourseRepository scormCourseRepository)
        {
            _scormCourseRepository = scormCourseRepository;
        }


        /// <summary>
        /// Accepts every course: the result never contains errors.
        /// </summary>
        public ValidationResult ValidateCreateScormCourse(ScormCourse scormCourse)
        {
            return new ValidationResult();
        }


        public ScormModule ExtractScormMedia(string zipPath)
        {
            var scormModule = new ScormModule(zipPath);
            // Checked before ExtractTo, so a package with any organization lacking an Identifier
            // throws before anything is extracted to ScormMediaPath.
            if (scormModule.Organizations.Any(o => o.Identifier == null)) throw new BusinessException("OrganizationIdentifier mandatory");
            scormModule.ExtractTo(ScormMediaPath);
            return scormModule;
        }
    }
}
