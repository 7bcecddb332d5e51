/*
 * Wraps one planning record over Dal.Emp.DalEmpPlannification. Load copies a result row into the
 * inherited entity fields. Create checks and trims the input, inserts the record, then reloads it
 * by the new id. Update, Drop and GetActions act on the PlannificationId the instance already
 * holds, so Load, Create or the id constructor must run before them.
 */
using System;
using System.Data ;
using System.IO;

using galrovex ;
using Entities ;


namespace kernel
{
    public class EmpPlannification : EntityEmpPlannification
    {   
        public EmpPlannification() 
        {} 
        public EmpPlannification( int planId )
        {
            this.Load( planId ) ;
        }


        /// <summary>
        /// PlannificationId is set before the query, so it stays set even when no row comes back.
        /// Columns that are null, and all fields when no row is found, keep their previous values.
        /// The method returns 1 in every case.
        /// </summary>
        public int Load( int plannificationId )
        {
            this.PlannificationId = plannificationId;
            DataSet ds = Dal.Emp.DalEmpPlannification.Load( plannificationId );

            if ( Utils.IsDataSetValid( ds ) )
            {
                if ( ds.Tables["Result"].Rows[0]["objectId"] != System.DBNull.Value )
                {
                    this.ObjectId = Int32.Parse( ds.Tables["Result"].Rows[0]["objectId"].ToString() ) ;
                }
                if ( ds.Tables["Result"].Rows[0]["authorId"] != System.DBNull.Value )
                {
                    this.AuthorId = Int32.Parse( ds.Tables["Result"].Rows[0]["authorId"].ToString() ) ;
                }
                if ( ds.Tables["Result"].Rows[0]["projectId"] != System.DBNull.Value )
                {
                    this.ProjectId = Int32.Parse( ds.Tables["Result"].Rows[0]["projectId"].ToString() ) ;
                }

                // objectType and label are cast without a DBNull check, so a null in either column
                // throws InvalidCastException. descr goes through Nvl and becomes an empty string
                // instead.
                this.ObjectType = (string)ds.Tables["Result"].Rows[0]["objectType"] ;
                this.Label = (string)ds.Tables["Result"].Rows[0]["label" ];

                this.Description = (string)Utils.Nvl( ds.Tables["Result"].Rows[0]["descr"], string.Empty ) ;

                if ( ds.Tables["Result"].Rows[0]["cDate"] != System.DBNull.Value )
                {
                    this.CreationDate = DateTime.Parse( ds.Tables["Result"].Rows[0]["cDate"].ToString() ) ;
                }
                if ( ds.Tables["Result"].Rows[0]["uDate"] != System.DBNull.Value )
                {
                    this.UpdateDate = DateTime.Parse( ds.Tables["Result"].Rows[0]["uDate"].ToString() ) ;
                }

                if ( ds.Tables["Result"].Rows[0]["isSystem"] != System.DBNull.Value )
                {
                    this.IsSystem = bool.Parse( ds.Tables["Result"].Rows[0]["isSystem"].ToString() ) ;
                }
            }

            return 1 ;
        }

        /// <summary>
        /// Returns -1 without touching the database when the trimmed label is empty. Otherwise it
        /// returns what the data layer returns, and only a positive result is treated as a new id
        /// and loaded into this instance.
        /// </summary>
        public int Create( int pObjectId, string pObjectType, string pLabel, string pDescr, int pAuthorId, int pProjectId, bool pIsSystem  )
        {
            #region "  Contrôles de base " ;
            int nRes = 1 ;

            string sLabel = pLabel.Trim() ;
            // After trimming, labels are capped at 120 characters and descriptions at 255, so a
            // 130-character label keeps its first 120. A null pLabel or pDescr makes Trim throw
            // before any check runs.
            if ( sLabel.Length > 120 ) sLabel = sLabel.Substring( 0, 120 ) ;

            string sDescr = pDescr.Trim() ;
            if ( sDescr.Length > 255 ) sDescr = sDescr.Substring( 0, 255 ) ;

            if ( sLabel == "" )
            {
                nRes = -1 ;
            }
            #endregion

            if ( nRes > 0 )
            {
                nRes = Dal.Emp.DalEmpPlannification.Create( pObjectId, pObjectType, sLabel, sDescr, pAuthorId, pProjectId, pIsSystem  ) ;
                if ( nRes > 0 )
                {
                    this.Load( nRes ) ;
                }
            }
            return nRes ;
        }

        /// <summary>
        /// Only Label, Description and ExtId are sent, keyed by PlannificationId; changes to other
        /// fields are not written by this call.
        /// </summary>
        public bool Update()
        {
            return Dal.Emp.DalEmpPlannification.Update( this.Label, this.Description, this.ExtId, this.PlannificationId ) ;
        }

        public bool Drop()
        {
            return Dal.Emp.DalEmpPlannification.Drop( this.PlannificationId ) ;
        }

        public DataSet PlannificationExists( int pObjId, string pObjType )
        {
            return Dal.Emp.DalEmpPlannification.PlannificationExists( pObjId, pObjType ) ;
        }

        /// <summary>
        /// Get all actions for a planification
        /// </summary>
        /// <returns></returns>
        public DataSet GetActions()
        {
            return Dal.Emp.DalEmpPlannification.GetActions( this.PlannificationId ) ;
        }
    }
}
