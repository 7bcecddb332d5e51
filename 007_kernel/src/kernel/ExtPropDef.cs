/*
 * Represents an extended property definition, loaded either by id or by key within a project,
 * through Dal.ExtProp.DalExtPropDef, with access to its allowed values and its label translations.
 * Both Load overloads copy the same columns into the inherited entity fields. They differ in how
 * they find the row and in whether the id comes from the caller or from the row. Drop, GetValues,
 * AddValue and the translation calls use ExtPropDefId, so after a key-based load they only reach
 * the right record if the row supplied epd_id.
 */
using System;
using System.Data ;

using galrovex ;
using Entities ;


namespace kernel
{
    public class ExtPropDef : EntityExtPropDef
    {   
        public ExtPropDef() 
        {} 
        public ExtPropDef( int pExtPropDefId )
        {
            this.Load( pExtPropDefId ) ;
        }
        /// <summary>
        /// Delegates to the key-based Load, where projectId scopes the key lookup.
        /// </summary>
        public ExtPropDef( string key, int projectId )
        {
            this.Load( key, projectId ) ;
        }

        /// <summary>
        /// This method tests Rows.Count on the Result table directly instead of calling
        /// IsDataSetValid, so the dataset and its Result table must exist. It returns 1 whether or
        /// not a row was read.
        /// </summary>
        public int Load( int pExtPropDefId )
        {
            this.ExtPropDefId = pExtPropDefId ;
            DataSet ds = Dal.ExtProp.DalExtPropDef.Load( pExtPropDefId, "" ) ;

            if( ds.Tables["Result"].Rows.Count > 0 )
            {
                if( ds.Tables["Result"].Rows[0]["project_id"] != System.DBNull.Value )
                {
                    this.ProjectId = Int32.Parse( ds.Tables[0].Rows[0]["project_id"].ToString() ) ;
                }

                // epd_key is cast directly and must not be DBNull. epd_type is normalised so that
                // a null or whitespace-only value ends up as an empty string.
                this.Key = (string)ds.Tables["Result"].Rows[0]["epd_key"];
                // A null, DBNull or blank type becomes an empty string here.
                this.Type = (ds.Tables["Result"].Rows[0]["epd_type"] != null && !string.IsNullOrWhiteSpace(ds.Tables["Result"].Rows[0]["epd_type"].ToString())) 
                    ? ds.Tables["Result"].Rows[0]["epd_type"].ToString()
                    : "";
                
                if( ds.Tables["Result"].Rows[0]["epd_label"] != System.DBNull.Value )
                {
                    this.Label = (string)ds.Tables["Result"].Rows[0]["epd_label"];
                }

                if( ds.Tables["Result"].Rows[0]["cdate"] != System.DBNull.Value )
                {
                    this.CreationDate = DateTime.Parse( ds.Tables["Result"].Rows[0]["cdate"].ToString() ) ;
                }
                // Each visibility flag is parsed from the column text with bool.Parse, which
                // accepts only "true" or "false" in any letter case. A null column leaves the flag
                // at its previous value.
                if( ds.Tables["Result"].Rows[0]["isIdeaPublic"] != System.DBNull.Value )
                {
                    this.IsIdeaPublic = bool.Parse( ds.Tables["Result"].Rows[0]["isIdeaPublic"].ToString() ) ;
                }
                if( ds.Tables["Result"].Rows[0]["isArticlePublic"] != System.DBNull.Value )
                {
                    this.IsArticlePublic = bool.Parse( ds.Tables["Result"].Rows[0]["isArticlePublic"].ToString() ) ;
                }
                if( ds.Tables["Result"].Rows[0]["isEventPublic"] != System.DBNull.Value )
                {
                    this.IsEventPublic = bool.Parse( ds.Tables["Result"].Rows[0]["isEventPublic"].ToString() ) ;
                }
                if( ds.Tables["Result"].Rows[0]["isPMPublic"] != System.DBNull.Value )
                {
                    this.IsPMPublic = bool.Parse( ds.Tables["Result"].Rows[0]["isPMPublic"].ToString() ) ;
                }
            }

            return 1 ;
        }

        /// <summary>
        /// ExtPropDefId is not derived from the key; it is set only from epd_id in the row, so when
        /// nothing matches it keeps its prior value. The method returns 1 either way.
        /// </summary>
        public int Load( string key, int projectId )
        {
            DataSet ds = Dal.ExtProp.DalExtPropDef.LoadByKey( key, projectId, null ) ;

            if( ds.Tables["Result"].Rows.Count > 0 )
            {
                if( ds.Tables["Result"].Rows[0]["epd_id"] != System.DBNull.Value )
                {
                    this.ExtPropDefId = Int32.Parse( ds.Tables["Result"].Rows[0]["epd_id"].ToString() ) ;
                }
                if( ds.Tables["Result"].Rows[0]["project_id"] != System.DBNull.Value )
                {
                    this.ProjectId = Int32.Parse( ds.Tables["Result"].Rows[0]["project_id"].ToString() ) ;
                }

                // epd_type uses Nvl here, so a whitespace-only type is kept as it is, while the
                // id-based Load blanks it.
                this.Key = (string)ds.Tables["Result"].Rows[0]["epd_key"];
                // A DBNull epd_type becomes an empty string, as in the id-based Load.
                this.Type = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["epd_type"], "");
                
                if( ds.Tables["Result"].Rows[0]["epd_label"] != System.DBNull.Value )
                {
                    this.Label = (string)ds.Tables["Result"].Rows[0]["epd_label"];
                }

                if( ds.Tables["Result"].Rows[0]["cdate"] != System.DBNull.Value )
                {
                    this.CreationDate = DateTime.Parse( ds.Tables["Result"].Rows[0]["cdate"].ToString() ) ;
                }
                if( ds.Tables["Result"].Rows[0]["isIdeaPublic"] != System.DBNull.Value )
                {
                    this.IsIdeaPublic = bool.Parse( ds.Tables["Result"].Rows[0]["isIdeaPublic"].ToString() ) ;
                }
                if( ds.Tables["Result"].Rows[0]["isArticlePublic"] != System.DBNull.Value )
                {
                    this.IsArticlePublic = bool.Parse( ds.Tables["Result"].Rows[0]["isArticlePublic"].ToString() ) ;
                }
                if( ds.Tables["Result"].Rows[0]["isEventPublic"] != System.DBNull.Value )
                {
                    this.IsEventPublic = bool.Parse( ds.Tables["Result"].Rows[0]["isEventPublic"].ToString() ) ;
                }
                if( ds.Tables["Result"].Rows[0]["isPMPublic"] != System.DBNull.Value )
                {
                    this.IsPMPublic = bool.Parse( ds.Tables["Result"].Rows[0]["isPMPublic"].ToString() ) ;
                }
            }

            return 1 ;
        }

        public bool Drop()
        {
            return Dal.ExtProp.DalExtPropDef.Drop( this.ExtPropDefId ) ;
        }

        /// <summary>
        /// Returns the stored values for this definition id; AddValue appends one more value under
        /// the same id.
        /// </summary>
        public DataSet GetValues()
        {
            return Dal.ExtProp.DalExtPropDef.GetValues( this.ExtPropDefId ) ;
        }

        public void AddValue( string pValue )
        {
            Dal.ExtProp.DalExtPropDef.AddValue( pValue, this.ExtPropDefId );
        }
        #region traduction
        /// <summary>
        /// Returns the first column of the first result row for pLng, or an empty string when the
        /// dataset is not valid.
        /// </summary>
        public string GetTranslatedLabel( string pLng )
        {
            // The label is read through the definition data class, using the definition id.
            DataSet ds = Dal.ExtProp.DalExtPropDef.GetTranslatedLabel( pLng, this.ExtPropDefId ) ;
            string sLabel = "";
            if( Utils.IsDataSetValid( ds ) )
            {
                sLabel = ds.Tables["result"].Rows[0][0].ToString() ;
            }
            return sLabel;
        }
        public int AddTranslation( string pLng, string pTranslation )
        {
            return Dal.ExtProp.DalExtPropDef.AddTranslation(pLng, pTranslation, ExtPropDefId);
        }
        #endregion
    }
}
