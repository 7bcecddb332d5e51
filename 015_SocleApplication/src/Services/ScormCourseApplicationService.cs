/*
 * Reads SCORM courses from the repository, either by numeric id or by path directory, and returns
 * them as DTOs built by ScormCourseAdapter. When a lookup finds nothing, a DATA_NOT_FOUND business
 * exception is raised with the entity name and the key that was searched, and no DTO is built.
 * Repository, adapter, domain service and unit of work are all handed in through the single
 * constructor.
 */
using Socle.Contract.ScormCourseBlock;
using Socle.Application.Adapters;
using Socle.DomainModel.Course.ScormCourseBlock;
using Seedwork.Infrastructure.Data;

using Seedwork.DomainModel.Business;

namespace Socle.Application.Services
{
    public class ScormCourseApplicationService : IScormCourseService
    {
		#region Private properties
        private readonly IScormCourseRepository _scormCourseRepository;
        private readonly ScormCourseAdapter _scormCourseAdapter;
        private readonly ScormCourseDomainService _scormCourseDomainService;
		private readonly IUnitOfWork _unitOfWork;
		#endregion

		#region Constructor
		/// <summary>
		/// All collaborators are supplied by the caller; nothing is created here.
		/// </summary>
		public ScormCourseApplicationService(IScormCourseRepository scormCourseRepository, ScormCourseAdapter scormCourseAdapter, ScormCourseDomainService scormCourseDomainService, IUnitOfWork unitOfWork)
        {
            _scormCourseRepository = scormCourseRepository;
            _scormCourseAdapter = scormCourseAdapter;
            _scormCourseDomainService = scormCourseDomainService;
			_unitOfWork = unitOfWork;
		}
        #endregion
        
        #region Public methods

		public ScormCourseDTO GetScormCourseById(int scormCourseId)
        {
            var scormCourse = _scormCourseRepository.GetScormCourseById(scormCourseId);
            scormCourse.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ScormCourse", scormCourseId);
            return _scormCourseAdapter.CreateScormCourseDTO(scormCourse);
        }

        public ScormCourseDTO GetScormCourseByPathDirectory(string pathDirectory)
        {
            var scormCourse = _scormCourseRepository.GetScormCourseByPathDirectory(pathDirectory);
            // The path string is passed as the key in the error, in the place where the id lookup
            // passes the numeric id.
            scormCourse.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ScormCourse", pathDirectory);
            return _scormCourseAdapter.CreateScormCourseDTO(scormCourse);
        }

        public ScormCourseDTO CreateScormCourse(string zipPath)
        {
            return null;
        }

        public ScormCourseDTO UpdateScormCourse(string zipPath)
        {
            return null;
        }
        #endregion

    }
}
