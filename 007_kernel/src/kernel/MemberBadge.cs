/*
 * Loads, creates, updates and deletes one member badge record through DalMemberBadge, copying the
 * "Result" row into the inherited entity properties. The id constructor loads at once. Update and
 * Delete then act on MemberBadgeId, so that id must be set first.
 */
using System;
using Dal.Member;
using System.Data;
using galrovex;

namespace kernel
{
    public class MemberBadge : Entities.EntityMemberBadge
    {
        #region Default constructor
        public MemberBadge() { }
        #endregion

        #region Constructors by PK
        public MemberBadge(int pMemberBadgeId)
        {
            Load(pMemberBadgeId);
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Load 
        /// </summary>
        /// <param name="pMemberBadgeId">Identifier</param>
        /// <returns></returns>
        public int Load(int pMemberBadgeId)
        {
            // The id is set before the query, so it stays even when nothing is found. The other
            // properties keep their values, and the method returns 1 either way.
            this.MemberBadgeId = pMemberBadgeId;

            DataSet ds = DalMemberBadge.Load(pMemberBadgeId);
            if (Utils.IsDataSetValid(ds))
            {
                // NULL columns are skipped rather than zeroed, so a reused instance can keep
                // values from an earlier load.
                if (ds.Tables["Result"].Rows[0]["member_id"] != DBNull.Value)
                {
                    this.MemberId = int.Parse(ds.Tables["Result"].Rows[0]["member_id"].ToString ());
                }
                if (ds.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                {
                    this.ProjectId = int.Parse(ds.Tables["Result"].Rows[0]["project_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["badge_id"] != DBNull.Value)
                {
                    this.BadgeId = int.Parse(ds.Tables["Result"].Rows[0]["badge_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["Value"] != DBNull.Value)
                {
                    this.Value = int.Parse(ds.Tables["Result"].Rows[0]["Value"].ToString());
                }

                if (ds.Tables["Result"].Rows[0]["BadgeScale_Id"] != DBNull.Value)
                {
                    this.BadgeScaleId = int.Parse(ds.Tables["Result"].Rows[0]["BadgeScale_Id"].ToString());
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

        public int Create(int pMemberId, int pProjectId, int pBadgeId, int pValue, int pBadgeScaleId, DateTime pCDate, DateTime pMDate)
        {
            // Both dates come from the caller. The id the data layer returns is passed back
            // without being stored on this instance.
            return DalMemberBadge.Create(pMemberId, pProjectId, pBadgeId, pValue, pBadgeScaleId, pCDate, pMDate);
        }


        /// <summary>
        /// Update
        /// </summary>

        public int Update()
        {

            // Only Value, BadgeScaleId and Mdate are written; changes to MemberId, ProjectId,
            // BadgeId or Cdate are not saved here.
            return DalMemberBadge.Update(this.Value, this.BadgeScaleId, this.Mdate, this.MemberBadgeId);
        }


        /// <summary>
        /// Delete
        /// </summary>

        public int Delete()
        {
            // Returns the data layer's result and leaves this instance's properties as they were.
            return DalMemberBadge.Delete(this.MemberBadgeId);
        }

        #endregion
    }
}
