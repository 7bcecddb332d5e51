using System;
using System.Data;
using galrovex;
using Dal.Idea;
using Entities;
using kernel.Mapping;

namespace kernel
{
    /// <summary>
    /// IdeaCompetencies is the link row between an idea and a competency.
    /// </summary>
    public class IdeaCompetencies : EntityIdeaCompetencies
    {
        public IdeaCompetencies() { }

        public IdeaCompetencies(int pIdeaCompetenciesId) { Load(pIdeaCompetenciesId); }

        /// <summary>
        /// Loading from database to object IdeaCompetencies
        /// </summary>
        /// <param name="pIdeaCompetenciesId">Id que pertenece al vínculo.</param>
        public int Load(int pIdeaCompetenciesId)
        {
            // The id is set first, so it stays when no valid row comes back.
            IdeaCompetenciesId = pIdeaCompetenciesId;

            DataSet dsIdeaCompetencies = DalIdeaCompetencies.Load(pIdeaCompetenciesId);
            // An invalid result set leaves the fields untouched, and 1 is still returned.
            if (Utils.IsDataSetValid(dsIdeaCompetencies))
            {
                if (dsIdeaCompetencies.Tables["Result"].Rows[0]["IdeaCompetencies_Id"] != DBNull.Value)
                    IdeaCompetenciesId = int.Parse(dsIdeaCompetencies.Tables["Result"].Rows[0]["IdeaCompetencies_Id"].ToString());
                if (dsIdeaCompetencies.Tables["Result"].Rows[0]["idea_id"] != DBNull.Value)
                    IdeaId = int.Parse(dsIdeaCompetencies.Tables["Result"].Rows[0]["idea_id"].ToString());
                if (dsIdeaCompetencies.Tables["Result"].Rows[0]["competencies_id"] != DBNull.Value)
                    CompetenciesId = int.Parse(dsIdeaCompetencies.Tables["Result"].Rows[0]["competencies_id"].ToString());
                // The date text is parsed with the current culture.
                if (dsIdeaCompetencies.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    Cdate = DateTime.Parse(dsIdeaCompetencies.Tables["Result"].Rows[0]["cdate"].ToString());
            }
            return 1;
        }

        public int Create(int pIdeaId, int pCompetenciesId)
        {
            // Returns the Dal's result and does not set IdeaCompetenciesId on this object.
            return DalIdeaCompetencies.Create(pIdeaId, pCompetenciesId);
        }

        /// <summary>
        /// Función que actualiza un objeto Competencies a la base de datos.
        /// </summary>
        /// <returns>Devuelve un entero mayor que 0 si el objeto ha sido actualizado o, un entero menor
        /// que 1 en otros casos.</returns>
        public int Update()
        {
            // The link row is found by IdeaCompetenciesId, and both ends can change.
            return DalIdeaCompetencies.Update(CompetenciesId, IdeaId, IdeaCompetenciesId);
        }

        /// <summary>
        /// Función que elimina un objeto Competencies en la base de datos.
        /// </summary>
        /// <returns>Devuevle true en caso de haberse eliminado con éxito y false en otro caso.</returns>
        public int Delete()
        {
            return DalIdeaCompetencies.Delete(IdeaCompetenciesId);
        }
    }
}
