/*
 * Holds a mail template (label, description, subject and body) over Dal.Emp.DalEmpTemplate, with
 * per-language subject and body lookups. Load fills the inherited entity fields from the first
 * result row. Create normalises the text, inserts the template, and reloads it using the returned
 * id. Update, Drop and the translation calls all key on TemplateId, so the instance must be loaded
 * or created first.
 */
using System;
using System.Data ;
using System.IO;

using galrovex ;
using Entities ;


namespace kernel
{
    public class EmpTemplate : EntityEmpTemplate
    {   
        public EmpTemplate() 
        {} 
        public EmpTemplate( int templateId )
        {
            this.Load( templateId ) ;
        }


        /// <summary>
        /// TemplateId is set before the query, so it remains set when nothing is found. The method
        /// returns 1 whether or not a row was read, and null columns leave their fields unchanged.
        /// </summary>
        public int Load( int templateId )
        {
            this.TemplateId = templateId;
            DataSet ds = Dal.Emp.DalEmpTemplate.Load( templateId );

            if ( Utils.IsDataSetValid( ds ) )
            {
                if ( ds.Tables["Result"].Rows[0]["authorId"] != System.DBNull.Value )
                {
                    this.AuthorId = Int32.Parse( ds.Tables["Result"].Rows[0]["authorId"].ToString() ) ;
                }
                if ( ds.Tables["Result"].Rows[0]["projectId"] != System.DBNull.Value )
                {
                    this.ProjectId = Int32.Parse( ds.Tables["Result"].Rows[0]["projectId"].ToString() ) ;
                }

                // label and subject are cast directly and throw InvalidCastException on DBNull;
                // descr and body go through Nvl and fall back to an empty string.
                this.Label = (string)ds.Tables["Result"].Rows[0]["label" ];

                this.Description = (string)Utils.Nvl( ds.Tables["Result"].Rows[0]["descr"], string.Empty ) ;

                this.Subject = (string)ds.Tables["Result"].Rows[0]["subject"];
                this.Body = (string)Utils.Nvl( ds.Tables["Result"].Rows[0]["body"], string.Empty ) ;
                               
                if ( ds.Tables["Result"].Rows[0]["cDate"] != System.DBNull.Value )
                {
                    this.CreationDate = DateTime.Parse( ds.Tables["Result"].Rows[0]["cDate"].ToString() ) ;
                }
                if ( ds.Tables["Result"].Rows[0]["uDate"] != System.DBNull.Value )
                {
                    this.UpdateDate = DateTime.Parse( ds.Tables["Result"].Rows[0]["uDate"].ToString() ) ;
                }
            }

            return 1 ;
        }

        public int Create( string pLabel, string pDescr, string pSubject, string pBody, int pAuthorId, int pProjectId )
        {
            #region "  Contrôles de base " ;
            int nRes = 1 ;

            // Label is capped at 120 characters after trimming, while description and subject are
            // capped at 255. The body gets no length cap.
            string sLabel = pLabel.Trim() ;
            if ( sLabel.Length > 120 ) sLabel = sLabel.Substring( 0, 120 ) ;

            string sDescr = pDescr.Trim() ;
            if ( sDescr.Length > 255 ) sDescr = sDescr.Substring( 0, 255 ) ;

            string sSubject = pSubject.Trim() ;
            if ( sSubject.Length > 255 ) sSubject = sSubject.Substring( 0, 255 ) ;

            // Each "<br>" in the body becomes "<br />", so "Hi<br>there " becomes "Hi<br />there".
            // String.Replace is case-sensitive here, so "<BR>" is left as it is.
            string sBody = pBody.Trim().Replace("<br>","<br />") ;

            // An empty trimmed label sets the result to -1, which skips the insert and the reload.
            if ( sLabel == "" )
            {
                nRes = -1 ;
            }
            #endregion

            if ( nRes > 0 )
            {
                nRes = Dal.Emp.DalEmpTemplate.Create( sLabel, sDescr, sSubject, sBody, pAuthorId, pProjectId  ) ;
                if ( nRes > 0 )
                {
                    this.Load( nRes ) ;
                }
            }
            return nRes ;
        }

        public int Update()
        {
            return Dal.Emp.DalEmpTemplate.Update( Label, Description, Subject, Body, TemplateId, "" );
        }

        public bool Drop()
        {
            return Dal.Emp.DalEmpTemplate.Drop( this.TemplateId ) ;
        }

        /// <summary>
        /// Returns the first column of the first row of the result table for pLng, or an empty
        /// string when the dataset is not valid. GetTranslatedBody works the same way.
        /// </summary>
        public string GetTranslatedSubject( string pLng )
        {
            string sLabel = "";
            DataSet ds = Dal.Emp.DalEmpTemplate.GetTranslatedSubject( pLng, this.TemplateId );
            if( Utils.IsDataSetValid( ds ) )
            {
                sLabel = ds.Tables["result"].Rows[0][0].ToString();
            }
            return sLabel;
        }

        public string GetTranslatedBody( string pLng )
        {
            string sLabel = "";
            DataSet ds = Dal.Emp.DalEmpTemplate.GetTranslatedBody( pLng, this.TemplateId );
            if( Utils.IsDataSetValid( ds ) )
            {
                sLabel = ds.Tables["result"].Rows[0][0].ToString();
            }
            return sLabel;
        }

        public int AddTranslation( string pLng, string pSubjectTranslation, string pBodyTranslation )
        {
            return Dal.Emp.DalEmpTemplate.AddTranslation( pLng, pSubjectTranslation, pBodyTranslation, this.TemplateId );
        }
    }
}
