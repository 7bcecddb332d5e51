/*
 * Declares a WCF contract for fetching SCORM courses by id or directory path and for creating or
 * updating them from a zip path, with the same dictionary fault detail on each operation.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.Contract.ScormCourseBlock
{
    [ServiceContract]
    public interface IScormCourseService
    {
        #region Get

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ScormCourseDTO GetScormCourseById(int scormCourseId);

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ScormCourseDTO GetScormCourseByPathDirectory(string pathDirectory);

        #endregion

        #region Create

        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ScormCourseDTO CreateScormCourse(string zipPath);
        #endregion


        #region Update

        /// <summary>
        /// No course id is passed, so the course to update can only be identified from the zip
        /// path.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Dictionary<string, string[]>))]
        ScormCourseDTO UpdateScormCourse(string zipPath);

        #endregion

    }
}
