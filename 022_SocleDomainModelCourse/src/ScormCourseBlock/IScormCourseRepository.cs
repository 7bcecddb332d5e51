using System.Collections.Generic;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Course.ScormCourseBlock
{
    /// <summary>
    /// Contract for imported e-learning packages and their lessons; lessons are created and removed
    /// through this same repository.
    /// </summary>
    public interface IScormCourseRepository
    {
        /// <summary>
        /// Fonction de récupération de l'entité via son id
        /// </summary>
        /// <param name="scormCourseId">id scormCourse à récupérer</param>
        /// <returns>id scormCourse trouvé ou null</returns>
        ScormCourse GetScormCourseById(int scormCourseId);

        /// <summary>
        /// Fonction de récupération de l'entité via son répertoire d'import
        /// </summary>
        /// <param name="pathDirectory">Répertoire d'import du scormCourse à récupérer</param>
        /// <returns>scormCourse trouvé ou null</returns>
        ScormCourse GetScormCourseByPathDirectory(string pathDirectory);

        /// <summary>
        /// fonction de récupération des scormCourses via un ISpecification
        /// </summary>
        /// <param name="specification"></param>
        /// <returns></returns>
        IEnumerable<ScormCourse> SearchScormCourse(ISpecification<ScormCourse> specification);

        /// <summary>
        /// fonction de récupération paginée des scormCourses via un ISpecification
        /// </summary>
        /// <param name="specification">spécification de la récupération paginée</param>
        /// <returns>Les scormCourses correspondants à  la spécification donnée en paramètre</returns>
        IPageResult<ScormCourse> PaginateScormCourse(ISpecification<ScormCourse> specification);

        /// <summary>
        /// fonction de création d'un scormCourse
        /// </summary>
        /// <returns>objet scormCourse</returns>
        ScormCourse CreateScormCourse();

        /// <summary>
        /// fonction de suppression d'un scormCourse
        /// </summary>
        /// <param name="scormCourse">scormCourse à supprimer</param>
        void RemoveScormCourse(ScormCourse scormCourse);

        /// <summary>
        /// Fonction de création d'une leçon de scorm
        /// </summary>
        /// <returns>la leçon du scorm</returns>
        ScormLesson CreateScormLesson();

        /// <summary>
        /// Fonction de suppression d'une leçon de scorm
        /// </summary>
        /// <param name="scormLesson">la leçon du scorm à supprimer</param>
        void RemoveScormLesson(ScormLesson scormLesson);
    }
}
