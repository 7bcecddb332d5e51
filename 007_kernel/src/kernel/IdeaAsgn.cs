/*
 * Loads, creates and saves one idea assignment record through DalIdeaAsgn, copying the "Result"
 * row's columns into the inherited entity properties. A record can be fetched by its own id or by
 * a member/idea pair; the pair lookup resolves the id and then reuses the id-based load. Update
 * writes every property back under IdeaAsgnId, so that id must come from a load or be set first.
 */
using System;
using Dal.Idea;
using System.Data;
using galrovex;

namespace kernel
{
    public class IdeaAsgn : Entities.EntityIdeaAsgn
    {
        #region Default constructor
        public IdeaAsgn()
        {
        }
        #endregion

        #region Constructors by PK
        public IdeaAsgn(int pIdeaAsgnId)
        {
            Load(pIdeaAsgnId);
        }

        #endregion

        public IdeaAsgn(int pPMId, int pIdeaId)
        {
            Load(pPMId, pIdeaId);
        }

        #region Public methods
        /// <summary>
        /// Load 
        /// </summary>
        /// <param name="pIdeaAsgnId">Identifier</param>
        /// <returns></returns>
        public int Load(int pIdeaAsgnId)
        {
            // The id is kept even when no row comes back. The other properties then keep their
            // previous values, and the method still returns 1.
            this.IdeaAsgnId = pIdeaAsgnId;

            DataSet ds = DalIdeaAsgn.Load(pIdeaAsgnId);
            if (Utils.IsDataSetValid(ds))
            {
                // Each nullable column is copied only when it is not NULL, so a NULL leaves the
                // property as it was. Status instead falls back to an empty string through
                // Utils.Nvl.
                if (ds.Tables["Result"].Rows[0]["idea_id"] != DBNull.Value)
                {
                    this.IdeaId = int.Parse(ds.Tables["Result"].Rows[0]["idea_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["pm_id"] != DBNull.Value)
                {
                    this.PmId = int.Parse(ds.Tables["Result"].Rows[0]["pm_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                {
                    this.CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["assigner_id"] != DBNull.Value)
                {
                    this.AssignerId = int.Parse(ds.Tables["Result"].Rows[0]["assigner_id"].ToString());
                }
                this.Status = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["status"], "");
                if (ds.Tables["Result"].Rows[0]["status_date"] != DBNull.Value)
                {
                    this.StatusDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["status_date"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["score"] != DBNull.Value)
                {
                    this.Score = int.Parse(ds.Tables["Result"].Rows[0]["score"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["score_date"] != DBNull.Value)
                {
                    this.ScoreDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["score_date"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["elapsedtime"] != DBNull.Value)
                {
                    this.Elapsedtime = int.Parse(ds.Tables["Result"].Rows[0]["elapsedtime"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["target_date"] != DBNull.Value)
                {
                    this.TargetDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["target_date"].ToString());
                }
            }

            return 1;
        }

        public int Load(int pPMId, int pIdeaId)
        {
            // -1 marks that no assignment was found for the pair, and it stays -1 when the query
            // returns no valid data.
            this.IdeaAsgnId = -1;

            DataSet ds = DalIdeaAsgn.Load(pPMId, pIdeaId, 0);
            if (Utils.IsDataSetValid(ds))
            {
                this.IdeaAsgnId = int.Parse(ds.Tables["Result"].Rows[0]["ideaAsgn_id"].ToString());
                // The second load re-reads the record by id to fill the remaining properties.
                return Load(this.IdeaAsgnId);
            }

            return 1;
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="pIdeaId">Idea</param>
        /// <param name="pPmId">Concerned Member</param>
        /// <param name="assignerId">Assigner Member</param>
        /// <returns></returns>
        public int Create(int pIdeaId, int pPmId, int assignerId)
        {
            // Returns whatever DalIdeaAsgn.Create returns; this instance's properties are not
            // changed.
            return DalIdeaAsgn.Create(pIdeaId, pPmId, assignerId, null, null, 0);
        }

        public int Update()
        {
            DalIdeaAsgn.Update(this.IdeaId, this.PmId, this.CreationDate, this.AssignerId, this.Status, this.StatusDate, this.Score, this.ScoreDate, this.Elapsedtime, this.TargetDate, this.IdeaAsgnId);
            // Returns 1 whatever the data layer did.
            return 1;
        }

        public static bool CreateOrUpdateStatus(int pPMId, int pIdeaId, string pStatus, int eventId = 0, int assignerId = 0, DateTime? targetDate = null, bool? mandatory = null)
        {
            // Static: works on the member/idea pair directly, without loading an instance. The
            // boolean result comes from the data layer.
            return DalIdeaAsgn.CreateOrUpdateStatus(pPMId, pIdeaId, pStatus, eventId, assignerId,targetDate, null, 0, 0, mandatory);
        }
        #endregion
    }
}
