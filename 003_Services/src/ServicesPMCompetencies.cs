using System.Linq;

namespace Services
{
    /// <summary>
    /// Manages the links between competencies and project members, not the competencies themselves.
    /// </summary>
    public static class ServicesPMCompetencies
    {

        /**
         * Removes a competency from the Project Member
         * <param int="competenciesId">Id of the competency to remove</param>
         * <param int="projectMemberId">Id of the Project Member to remove competencies from</param>
        */
        public static int RemoveCompetencies(int competenciesId, int projectMemberId)
        {
            // Deletes only the link; the competency stays defined for the project.
            return Dal.Competencies.DalPMCompetencies.Delete(competenciesId, projectMemberId);
        }

        /**
         * Add a competency to the Project Member
         * <param int="competencyId">Id of the competency to add</param>
         * <param int="projectMemberId">Id of the Project Member to add competencies to</param>
         * <param int="assignerId">Id of the Visitor that performed this action</param>
        */
        public static void AddCompetencies(int competencyId, int projectMemberId, int assignerId)
        {
            // The assigner is recorded with the link. Any result from the data-access call is
            // dropped, so callers get no success signal.
            Dal.Competencies.DalPMCompetencies.AddCompetencies(competencyId, projectMemberId, assignerId);
        }
    }
}
