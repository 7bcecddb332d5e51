/*
 * Wraps one member-competency record in DalPMCompetencies. The id constructor loads the "Result"
 * row into the inherited properties, and Create and Update write through the data layer. The
 * static Delete and PMCompetenciesById work by id alone, without an instance.
 */
using System;
using Dal.Competencies;
using System.Data;
using galrovex;

namespace kernel
{
    public class PMCompetencies : Entities.EntityPMCompetencies
    {
        #region Default constructor
        public PMCompetencies() { }
        #endregion

        #region Constructors by PK
        public PMCompetencies(int pPMCompetenciesId)
        {
            Load(pPMCompetenciesId);
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Load 
        /// </summary>
        /// <param name="pPMCompetenciesId">Identifier</param>
        /// <returns></returns>
        public int Load(int pPMCompetenciesId)
        {
            // Set before the query so the id is kept when no row comes back. The row's own id
            // column then replaces it.
            this.PMCompetenciesId = pPMCompetenciesId;

            DataSet ds = DalPMCompetencies.Load(pPMCompetenciesId);
            // Tests the row count of the "Result" table directly instead of calling
            // Utils.IsDataSetValid, so the DataSet must contain that table.
            if (ds.Tables["Result"].Rows.Count > 0)
            {

                if (ds.Tables["Result"].Rows[0]["PMCompetencies_Id"] != DBNull.Value)
                {
                    this.PMCompetenciesId = int.Parse(ds.Tables["Result"].Rows[0]["PMCompetencies_Id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["pm_id"] != DBNull.Value)
                {
                    this.PMId = int.Parse(ds.Tables["Result"].Rows[0]["pm_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["Competencies_Id"] != DBNull.Value)
                {
                    this.CompetenciesId = int.Parse(ds.Tables["Result"].Rows[0]["Competencies_Id"].ToString());
                }
                // level and comment fall back to an empty string when NULL, whereas the integer
                // and date columns are skipped instead.
                this.Level = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["level"], "");
                this.Comment = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["comment"], "");
                if (ds.Tables["Result"].Rows[0]["refpm_id"] != DBNull.Value)
                {
                    this.RefPMId = int.Parse(ds.Tables["Result"].Rows[0]["refpm_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                {
                    this.Cdate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["mdate"] != DBNull.Value)
                {
                    this.Mdate = DateTime.Parse(ds.Tables["Result"].Rows[0]["mdate"].ToString());
                }
            }

            return 1;
        }

        /// <summary>
        /// Create
        /// </summary>

        public int Create(int pPMId, Nullable<int> pRefPMId, int pCompetenciesId, String plevel, String pComment)
        {
            // pRefPMId may be null. The data layer's return value is passed back and not stored
            // here.
            return DalPMCompetencies.Create(pPMId, pRefPMId, pCompetenciesId, plevel, pComment);
        }


        /// <summary>
        /// Update
        /// </summary>

        public int Update()
        {

            // Only PMId, Level and Comment are written; CompetenciesId, RefPMId and the dates are
            // not changed by Update.
            return DalPMCompetencies.Update(this.PMId, this.Level, this.Comment, this.PMCompetenciesId);
        }
        /// <summary>
        /// Delete
        /// </summary>

        public static int Delete(int pmCompetencyId)
        {
            // Static, so a record can be deleted by id without loading it first.
            return DalPMCompetencies.Delete(pmCompetencyId);
        }

        #region Domaine public methods

        public static DataSet PMCompetenciesById(int nCompetenciesId)
        {
            // Returns the DataSet exactly as the data layer gives it, with no mapping.
            return DalPMCompetencies.PMCompetenciesById(nCompetenciesId);
        }
        #endregion

        #endregion
    }
}
