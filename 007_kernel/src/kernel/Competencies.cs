using System;
using System.Collections.Generic;
using System.Data;
using galrovex;
using Dal.Competencies;
using Entities;
using kernel.Mapping;

namespace kernel
{
    /// <summary>
    /// Competencies maps one competency row onto EntityCompetency.
    /// </summary>
    public class Competencies : EntityCompetency
    {
        #region Contructors
        public Competencies() { }

        public Competencies(int pCompetenciesId) { Load(pCompetenciesId); }
        #endregion Constructors

        #region Methods
        #region public
        /// <summary>
        /// Loading from database to object Competencies
        /// Funcion que realiza la carga del objeto Competencies con los datos de una competencia concreta.
        /// </summary>
        /// <param name="pCompetenciesId">Id que pertenece a la competencia.</param>
        public int Load(int pCompetenciesId)
        {
            // The id is set first, so it stays when no row comes back or the row's id is null.
            CompetenciesId = pCompetenciesId;

            var dsCompetencies = DalCompetencies.Load(pCompetenciesId);
            // With zero rows every other field keeps its previous value, and 1 is still returned.
            if (dsCompetencies.Tables["Result"].Rows.Count > 0)
            {
                if (dsCompetencies.Tables["Result"].Rows[0]["Competencies_Id"] != DBNull.Value)
                    CompetenciesId = int.Parse(dsCompetencies.Tables["Result"].Rows[0]["Competencies_Id"].ToString());
                // A null label or description becomes an empty string.
                Label = (string)Utils.Nvl(dsCompetencies.Tables["Result"].Rows[0]["label"], "");
                Descriptif = (string)Utils.Nvl(dsCompetencies.Tables["Result"].Rows[0]["descr"], "");
                if (dsCompetencies.Tables["Result"].Rows[0]["project_Id"] != DBNull.Value)
                    ProjectId = int.Parse(dsCompetencies.Tables["Result"].Rows[0]["project_Id"].ToString());
                // The date text is parsed with the current culture.
                if (dsCompetencies.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(dsCompetencies.Tables["Result"].Rows[0]["cdate"].ToString());
            }
            return 1;
        }

        public int Create(int pProjectId, string pLabel, string pDescriptif)
        {
            // Returns the Dal's result and does not set CompetenciesId on this object.
            return DalCompetencies.Create(pProjectId, pLabel, pDescriptif);
        }

        /// <summary>
        /// Función que actualiza un objeto Competencies a la base de datos.
        /// </summary>
        /// <returns>Devuelve un entero mayor que 0 si el objeto ha sido actualizado o, un entero menor
        /// que 1 en otros casos.</returns>
        public int Update()
        {
            // ProjectId and CreationDate are not written back.
            return DalCompetencies.Update(Label, Descriptif, CompetenciesId, ExtId);
        }

        /// <summary>
        /// Función que elimina un objeto Competencies en la base de datos.
        /// </summary>
        /// <returns>Devuevle true en caso de haberse eliminado con éxito y false en otro caso.</returns>
        public int Delete()
        {
            return DalCompetencies.Delete(CompetenciesId);
        }

        #region Translation
        public string GetTranslatedLabel(string pLng)
        {
            return DalCompetencies.GetTranslatedLabel(CompetenciesId, pLng);
        }

        public int AddTranslation(string pLng, string pTranslation)
        {
            return DalCompetencies.AddTranslation(CompetenciesId, pLng, pTranslation);
        }

        public string GetTranslatedDescr(string pLng)
        {
            return DalCompetencies.GetTranslatedDescription(CompetenciesId, pLng);
        }

        public int AddDescrTranslation(string pLng, string pTranslation)
        {
            return DalCompetencies.AddDescrTranslation(CompetenciesId, pLng, pTranslation);
        }

        /// <summary>
        /// Maps each returned row to an EntityIdea.
        /// </summary>
        public static List<EntityIdea> GetIdeas(int competenciesId)
        {
            DataSet dataSet = DalCompetencies.GetIdeasByCompetencies(competenciesId);

            Mapper<EntityIdea> mapper = new Mapper<EntityIdea>();

            return mapper.MapList(dataSet);
        }
        #endregion translation

        #endregion public
        #endregion Methods
    }
}
