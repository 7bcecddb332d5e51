/*
 * Loads, drops and translates a single allowed value of an extended property definition through
 * Dal.ExtProp.DalExtPropDefValue. Load fills the inherited fields from the first result row, and
 * the other calls key on ExtPropDefValueId, so the value must be loaded or its id set first.
 */
using System;
using System.Data ;

using galrovex ;
using Entities ;


namespace kernel
{
    public class ExtPropDefValue : EntityExtPropDefValue
    {   
        public ExtPropDefValue() 
        {} 
        public ExtPropDefValue( int pExtPropDefValueId )
        {
            this.Load( pExtPropDefValueId ) ;
        }

        /// <summary>
        /// The id is stored before the query, and the method returns 1 even when no row is found.
        /// Null columns leave ExtPropDefId, Value and CreationDate at their prior values.
        /// </summary>
        public int Load( int pExtPropDefValueId )
        {
            this.ExtPropDefValueId = pExtPropDefValueId ;
            DataSet ds = Dal.ExtProp.DalExtPropDefValue.Load( pExtPropDefValueId ) ;

            if( Utils.IsDataSetValid( ds ) )
            {
                if( ds.Tables["Result"].Rows[0]["epd_id"] != System.DBNull.Value )
                {
                    this.ExtPropDefId = Int32.Parse( ds.Tables["Result"].Rows[0]["epd_id"].ToString() ) ;
                }

                // epd_value is only cast when it is not DBNull.
                if( ds.Tables["Result"].Rows[0]["epd_value"] != System.DBNull.Value )
                {
                    this.Value = (string)ds.Tables["Result"].Rows[0]["epd_value"];
                }
                
                if( ds.Tables["Result"].Rows[0]["cdate"] != System.DBNull.Value )
                {
                    this.CreationDate = DateTime.Parse( ds.Tables["Result"].Rows[0]["cdate"].ToString() ) ;
                }
            }

            return 1 ;
        }

        public bool Drop()
        {
            return Dal.ExtProp.DalExtPropDefValue.Drop( this.ExtPropDefValueId ) ;
        }
        #region traduction
        /// <summary>
        /// Gives the first column of the first result row for pLng, or an empty string when the
        /// dataset is not valid.
        /// </summary>
        public string GetTranslatedLabel( string pLng )
        {
            DataSet ds = Dal.ExtProp.DalExtPropDefValue.GetTranslatedLabel( pLng, this.ExtPropDefValueId ) ;
            string sLabel = "";
            if( Utils.IsDataSetValid( ds ) )
            {
                sLabel = ds.Tables["result"].Rows[0][0].ToString() ;
            }
            return sLabel;
        }
        public int AddTranslation( string pLng, string pTranslation )
        {
            return Dal.ExtProp.DalExtPropDefValue.AddTranslation(pLng, pTranslation, ExtPropDefValueId);
        }
        #endregion
    }

    
}
