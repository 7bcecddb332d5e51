using System;
using System.Linq;
using System.Data;

namespace Services
{
    /// <summary>
    /// Stateless wrappers over the competency data access; return codes pass through unchanged.
    /// </summary>
    public static class ServicesCompetencies
    {
        /**
         * Load a Competencies knowing its id
         * <param int="competencyId">Competencies unique identifier</param>
         * <returns>A EntityCompetency object</returns>
         */
        public static Entities.EntityCompetency Get(int competencyId)
        {
            System.Data.DataSet ds = Dal.Competencies.DalCompetencies.Load(competencyId);
            Mapper<Entities.EntityCompetency> m = new Mapper<Entities.EntityCompetency>();
            // Maps only the first row of the result into an EntityCompetency.
            return m.MapRow(ds);
        }

        /**
         * Load a competency knowing its external identifier
         * <param int="projectId">Project Id</param>
         * <param string="extId">External id of the competency to search</param>
         * <returns>A EntityCompetency object</returns>
         */

        public static Entities.EntityCompetency GetByExtId(int projectId, string extId)
        {
            System.Data.DataSet ds = Dal.Competencies.DalCompetencies.LoadByExtId(projectId, extId);
            Mapper<Entities.EntityCompetency> m = new Mapper<Entities.EntityCompetency>();
            // Lookup is scoped to the project, so the same extId may exist in other projects.
            return m.MapRow(ds);
        }

        /**
         * Creates a Competencies
         * <param int="pProjectId">Project Id</param>
         * <param string="pLabel">Name of the Competencies (the name that will be displayed)</param>
         * <param string="pDescriptif">Description of the Competencies</param>
         * <returns>Id of the Competencies created</returns>
         */
        public static int Create(int pProjectId, string pLabel, string pDescriptif)
        {
            // The external id is always passed as null here; set it later with Update if needed.
            return Dal.Competencies.DalCompetencies.Create(pProjectId, pLabel, pDescriptif, null);
        }

        
        /**
         * Updates a Competencies
         * <param EntityCompetency competency="label">Competency to update</param>
         */
        public static int Update(Entities.EntityCompetency competency)
        {
            // Every listed field is overwritten, so load the competency before editing to keep the
            // others. A null Disabled leaves the stored flag unchanged.
            return Dal.Competencies.DalCompetencies.Update(competency.Label, competency.Descriptif, competency.CompetenciesId, competency.ExtId, competency.Type, competency.Disabled);
            
        }
        /**
         * Removes a competency from the basis
         * <param int competenciesId="competenciesId">Id of the Competencies to remove</param>
        */
        public static int Delete(int competenciesId)
        {
            return Dal.Competencies.DalCompetencies.Delete(competenciesId);
        }

        /**
        * Get a Competencies label translated into the target language
        * <param string="pLng">Target language label</param>
        * <param int="competenciesId">Unique identifier Id of the Competencies to translate</param>
        * <returns>The translated label</returns>
        */
        public static string GetTranslatedLabel(string pLng, int competenciesId)
        {
            // The data-access call takes the id first and the language second, the reverse of this
            // method's parameters.
            return Dal.Competencies.DalCompetencies.GetTranslatedLabel(competenciesId, pLng);
        }

        /**
        * Record the translation the translated Competencies label
        * <param string="pLng">Target language label</param>
        * <param string="pTranslation">Translation</param>
        * <param int="competenciesId">Unique identifier the Competencies to translate</param>
        */
        public static int AddTranslation(string pLng, string pTranslation, int competenciesId)
        {
            // Argument order is reordered to id, language, translation for the data-access call.
            return Dal.Competencies.DalCompetencies.AddTranslation(competenciesId, pLng, pTranslation);
        }

        /**
       * Get a Competencies description translated into the target language
       * <param string="pLng">Target language label</param>
       * <param int="competenciesId">Unique identifier Id of the Competencies to translate</param>
       * <returns>The translated description</returns>
       */
        public static string GetTranslatedDescription(string pLng, int competenciesId)
        {
            // Same reversed argument order as GetTranslatedLabel.
            return Dal.Competencies.DalCompetencies.GetTranslatedDescription(competenciesId, pLng);
        }

        /**
        * Record the translation the translated Competencies description
        * <param string="pLng">Target language label</param>
        * <param string="pTranslation">Translation</param>
        * <param int="competenciesId">Unique identifier the Competencies to translate</param>
        */
        public static int AddDescrTranslation(string pLng, string pTranslation, int competenciesId)
        {
            // Writes the description translation, kept apart from the label translation.
            return Dal.Competencies.DalCompetencies.AddDescrTranslation(competenciesId, pLng, pTranslation);
        }


    }
}
