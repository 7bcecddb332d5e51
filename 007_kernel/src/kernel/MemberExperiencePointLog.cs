/*
 * Wraps one experience-point log entry holding project, member, consumer, object type and id,
 * verb, tag, points and two labels. The id constructor loads the "Result" row into the inherited
 * properties. Create, Update and Delete pass values straight to DalMemberExperiencePointLog, with
 * Update and Delete keyed on MemberExperiencePointLogId.
 */
using System;
using Dal.Member;
using System.Data;
using galrovex;

namespace kernel
{
    public class MemberExperiencePointLog : Entities.EntityMemberExperiencePointLog
    {
        #region Default constructor
        public MemberExperiencePointLog() { }
        #endregion

        #region Constructors by PK
        public MemberExperiencePointLog(int pMemberExperiencePointLogId)
        {
            Load(pMemberExperiencePointLogId);
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Load 
        /// </summary>
        /// <param name="pMemberExperiencePointLogId">Identifier</param>
        /// <returns></returns>
        public int Load(int pMemberExperiencePointLogId)
        {
            // Set first so the id is kept when no row is found. The row's id column replaces it
            // when that column is not NULL.
            this.MemberExperiencePointLogId = pMemberExperiencePointLogId;

            DataSet ds = DalMemberExperiencePointLog.Load(pMemberExperiencePointLogId);
            if (Utils.IsDataSetValid(ds))
            {
                if (ds.Tables["Result"].Rows[0]["MemberExperiencePointLog_id"] != DBNull.Value)
                {
                    this.MemberExperiencePointLogId = int.Parse(ds.Tables["Result"].Rows[0]["MemberExperiencePointLog_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                {
                    this.ProjectId = int.Parse(ds.Tables["Result"].Rows[0]["project_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["member_id"] != DBNull.Value)
                {
                    this.MemberId = int.Parse(ds.Tables["Result"].Rows[0]["member_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["consumer_id"] != DBNull.Value)
                {
                    this.ConsumerId = int.Parse(ds.Tables["Result"].Rows[0]["consumer_id"].ToString());
                }
                // Text columns are read with ToString and no NULL check. DBNull.ToString() gives
                // an empty string, so a NULL becomes "" rather than leaving the previous value.
                this.ObjectType = ds.Tables["Result"].Rows[0]["Object_type"].ToString();
                if (ds.Tables["Result"].Rows[0]["object_id"] != DBNull.Value)
                {
                    this.ObjectId = int.Parse(ds.Tables["Result"].Rows[0]["object_id"].ToString());
                }
                this.Verb = ds.Tables["Result"].Rows[0]["Verb"].ToString();
                if (ds.Tables["Result"].Rows[0]["tag_id"] != DBNull.Value)
                {
                    this.TagId = int.Parse(ds.Tables["Result"].Rows[0]["tag_id"].ToString());
                }
                // Numeric columns are copied only when they are not NULL, so a NULL keeps whatever
                // the property already held.
                if (ds.Tables["Result"].Rows[0]["points"] != DBNull.Value)
                {
                    this.Points = int.Parse(ds.Tables["Result"].Rows[0]["points"].ToString());
                }
                // tag_label and object_label get the same NULL-to-empty treatment as the text
                // columns above.
                this.TagLabel = ds.Tables["Result"].Rows[0]["tag_label"].ToString();
                this.ObjectLabel = ds.Tables["Result"].Rows[0]["object_label"].ToString();

                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                {
                    this.CDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
                }
            }

            // Returns 1 even when no row was found.
            return 1;
        }

        /// <summary>
        /// Create
        /// </summary>

        public int Create(int pProjectId, int pMemberId, int pConsumerId, String pObjectType, int pObjectId, String Verb, int pTagId, int pPoints, String pTagLabel, String pObjectLabel, DateTime pCDate)
        {
            // The returned value comes from the data layer and is not stored in
            // MemberExperiencePointLogId.
            return DalMemberExperiencePointLog.Create(pProjectId, pMemberId, pConsumerId, pObjectType, pObjectId, Verb, pTagId, pPoints, pTagLabel, pObjectLabel, pCDate);
        }


        /// <summary>
        /// Update
        /// </summary>

        public int Update()
        {

            // Every property, CDate included, is written back; the id in the last argument selects
            // the record.
            return DalMemberExperiencePointLog.Update(this.ProjectId, this.MemberId, this.ConsumerId, this.ObjectType, this.ObjectId, this.Verb, this.TagId, this.Points, this.TagLabel, this.ObjectLabel, this.CDate, this.MemberExperiencePointLogId);
        }


        /// <summary>
        /// Delete
        /// </summary>

        public int Delete()
        {
            // Only the id is sent, and the instance keeps its properties after the delete.
            return DalMemberExperiencePointLog.Delete(this.MemberExperiencePointLogId);
        }

        #endregion
    }
}
