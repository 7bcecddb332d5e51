/*
 * Wraps one personal note that links an object type and id to a member. It loads the note from the
 * "Result" row of DalPersonalNote and writes it back by IdeaPersonalCommentId. Create takes only
 * the object and the member; the comment text, dates and Actif flag are set on the instance and
 * saved with Update.
 */
using System;
using Dal.Note;
using System.Data;
using galrovex;

namespace kernel
{
    public class PersonalNote : Entities.EntityPersonalNote
    {
        #region Default constructor
        public PersonalNote() { }
        #endregion

        #region Constructors by PK
        public PersonalNote(int pIdeaPersonalCommentId)
        {
            Load(pIdeaPersonalCommentId);
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Load 
        /// </summary>
        /// <param name="pIdeaPersonalCommentId">Identifier</param>
        /// <returns></returns>
        public int Load(int pIdeaPersonalCommentId)
        {
            // Set first so the id survives an empty result; the method returns 1 either way.
            this.IdeaPersonalCommentId = pIdeaPersonalCommentId;

            DataSet ds = DalPersonalNote.Load(pIdeaPersonalCommentId);
            if (Utils.IsDataSetValid(ds))
            {
                // Text columns fall back to an empty string when NULL, while the numeric, date and
                // flag columns are left unchanged instead.
                this.ObjectType = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["object_type"], "");
                if (ds.Tables["Result"].Rows[0]["object_id"] != DBNull.Value)
                {
                    this.ObjectId = int.Parse(ds.Tables["Result"].Rows[0]["object_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["pm_id"] != DBNull.Value)
                {
                    this.PmId = int.Parse(ds.Tables["Result"].Rows[0]["pm_id"].ToString());
                }
                this.Comment = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["comment"], "");
                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                {
                    this.CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["mdate"] != DBNull.Value)
                {
                    this.ModificationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["mdate"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["Actif"] != DBNull.Value)
                {
                    // bool.Parse accepts the "True"/"False" text that a boolean column gives. A
                    // numeric 0/1 column would make it throw.
                    this.Actif = bool.Parse(ds.Tables["Result"].Rows[0]["Actif"].ToString());
                }
            }

            return 1;
        }

        /// <summary>
        /// Create
        /// </summary>

        public int Create(string pObject_Type, int pObject_Id, int pPmId)
        {
            return DalPersonalNote.Create(pObject_Type, pObject_Id, pPmId);
        }


        /// <summary>
        /// Update
        /// </summary>

        public int Update()
        {

            // Every field, dates and Actif included, is written; the id in the last argument picks
            // the record.
            return DalPersonalNote.Update(this.ObjectType, this.ObjectId, this.PmId, this.Comment, this.CreationDate, this.ModificationDate, this.Actif, this.IdeaPersonalCommentId);
        }


        /// <summary>
        /// Delete
        /// </summary>

        public int Delete()
        {
            // Only the id is sent, and the instance keeps its properties.
            return DalPersonalNote.Delete(this.IdeaPersonalCommentId);
        }

        #endregion
    }
}
