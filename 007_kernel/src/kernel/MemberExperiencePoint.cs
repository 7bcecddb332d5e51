/*
 * Wraps one member experience-point total. The id constructor loads the "Result" row into the
 * inherited properties, and Create, Update and Delete forward to DalMemberExperiencePoint. Update
 * and Delete key on MemberExperiencePointId, so that id must come from a load or be set
 * beforehand.
 */
using System;
using Dal.Member;
using System.Data;
using galrovex;

namespace kernel
{
    public class MemberExperiencePoint : Entities.EntityMemberExperiencePoint
    {
        #region Default constructor
        public MemberExperiencePoint() { }
        #endregion

        #region Constructors by PK
        public MemberExperiencePoint(int pMemberExperiencePointId)
        {
            Load(pMemberExperiencePointId);
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Load 
        /// </summary>
        /// <param name="pMemberExperiencePointId">Identifier</param>
        /// <returns></returns>
        public int Load(int pMemberExperiencePointId)
        {
            // Set before the query so the id survives an empty result. The row's own id column
            // then overwrites it when present.
            this.MemberExperiencePointId = pMemberExperiencePointId;

            DataSet ds = DalMemberExperiencePoint.Load(pMemberExperiencePointId);
            if (Utils.IsDataSetValid(ds))
            {
                if (ds.Tables["Result"].Rows[0]["MemberExperiencePoint_id"] != DBNull.Value)
                {
                    this.MemberExperiencePointId = int.Parse(ds.Tables["Result"].Rows[0]["MemberExperiencePoint_id"].ToString());
                }
                // Columns are copied only when they are not NULL. Text that is not a number or a
                // date makes int.Parse or DateTime.Parse throw, and nothing here catches it.
                if (ds.Tables["Result"].Rows[0]["member_id"] != DBNull.Value)
                {
                    this.MemberId = int.Parse(ds.Tables["Result"].Rows[0]["member_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                {
                    this.ProjectId = int.Parse(ds.Tables["Result"].Rows[0]["project_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["consumer_id"] != DBNull.Value)
                {
                    this.ConsumerId = int.Parse(ds.Tables["Result"].Rows[0]["consumer_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["PointsTotal"] != DBNull.Value)
                {
                    // PointsTotal is read as an int, so a value outside the Int32 range makes
                    // int.Parse throw.
                    this.PointsTotal = int.Parse(ds.Tables["Result"].Rows[0]["PointsTotal"].ToString());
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

            // Returns 1 whether or not a row was found.
            return 1;
        }

        /// <summary>
        /// Create
        /// </summary>

        public int Create(int pMemberId, int pProjectId, int pConsumerId, int pPointsTotal, DateTime pCDate, DateTime pMDate)
        {
            // The creation and modification dates come from the caller. The returned value is
            // passed through and not stored on this instance.
            return DalMemberExperiencePoint.Create(pMemberId, pProjectId, pConsumerId, pPointsTotal, pCDate, pMDate);
        }


        /// <summary>
        /// Update
        /// </summary>

        public int Update()
        {

            // Every field except Cdate is written, so the creation date cannot be changed through
            // Update.
            return DalMemberExperiencePoint.Update(this.MemberId, this.ProjectId, this.ConsumerId, this.PointsTotal, this.Mdate, this.MemberExperiencePointId);
        }


        /// <summary>
        /// Delete
        /// </summary>

        public int Delete()
        {
            // Returns the data layer's result without clearing this instance.
            return DalMemberExperiencePoint.Delete(this.MemberExperiencePointId);
        }

        #endregion
    }
}
