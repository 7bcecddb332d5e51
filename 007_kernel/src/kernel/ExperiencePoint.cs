/*
 * Manages an experience-point rule (verb, object type, points, label and image) through
 * Dal.Badge.DalExperiencePoint, with per-language label and description lookups and a ranking
 * query. Load copies the result row into the inherited fields, and Update writes every field back
 * keyed by ExperiencePointId. SaveIllustration and DeleteIllusFiles manage image files in a folder
 * named after ConsumerId. They change ImageSrc only in memory, so Update must follow to keep the
 * database in step.
 */
using System;
using System.Data ;
using System.IO;

using galrovex ;
using Entities ;


namespace kernel
{
    public class ExperiencePoint : EntityExperiencePoint
    {   
        public ExperiencePoint() 
        {} 
        public ExperiencePoint( int pExperiencePointId )
        {
            this.Load( pExperiencePointId ) ;
        }


        /// <summary>
        /// The id is first set from the argument, then replaced by experiencepoint_id from the row
        /// when that column is present. Text columns fall back to an empty string, while tag,
        /// consumer and points keep their prior values when null. Returns 1 in every case.
        /// </summary>
        public int Load( int pExperiencePointId )
        {
            this.ExperiencePointId = pExperiencePointId;
            DataSet ds = Dal.Badge.DalExperiencePoint.Load( pExperiencePointId );

            if ( Utils.IsDataSetValid( ds ) )
            {
                if ( ds.Tables["Result"].Rows[0]["experiencepoint_id"] != System.DBNull.Value )
                {
                    this.ExperiencePointId = Int32.Parse( ds.Tables["Result"].Rows[0]["experiencepoint_id"].ToString() ) ;
                }

                this.Label = (string)Utils.Nvl( ds.Tables["Result"].Rows[0]["label"], "") ;
                this.ImageSrc = (string)Utils.Nvl( ds.Tables["Result"].Rows[0]["imagesrc"], "") ;
                this.Verb = (string)Utils.Nvl( ds.Tables["Result"].Rows[0]["Verb"], "") ;
                this.ObjectType = (string)Utils.Nvl( ds.Tables["Result"].Rows[0]["object_type"], "") ;
                this.Description = (string)Utils.Nvl( ds.Tables["Result"].Rows[0]["descr"], "") ;

                if ( ds.Tables["Result"].Rows[0]["tag_id"] != System.DBNull.Value )
                {
                    this.TagId = Int32.Parse( ds.Tables["Result"].Rows[0]["tag_id"].ToString() ) ;
                }
                if ( ds.Tables["Result"].Rows[0]["consumer_id"] != System.DBNull.Value )
                {
                    this.ConsumerId = Int32.Parse( ds.Tables["Result"].Rows[0]["consumer_id"].ToString() ) ;
                }
                if ( ds.Tables["Result"].Rows[0]["points"] != System.DBNull.Value )
                {
                    this.Points = Int32.Parse( ds.Tables["Result"].Rows[0]["points"].ToString() ) ;
                }
                
            }

            return 1 ;
        }

        /// <summary>
        /// Passes the inputs straight to the data layer and leaves this instance's fields as they
        /// were; unlike Create in the other classes here, it does not load the new row.
        /// </summary>
        public int Create( string pVerb, string pLabel, string pObjectType, int pPoints )
        {
            return Dal.Badge.DalExperiencePoint.Create( pVerb, pLabel, pObjectType, pPoints ) ;
        }

        public int Update()
        {
            return Dal.Badge.DalExperiencePoint.Update( Label, ImageSrc, Verb, ObjectType, TagId, ConsumerId, Description, Points, ExperiencePointId, ExtId );
        }

        public bool Delete()
        {
            return Dal.Badge.DalExperiencePoint.Delete( this.ExperiencePointId ) ;
        }

        /// <summary>
        /// ConsumerId must already be loaded, since it names the folder. The old files are deleted
        /// using the current ImageSrc before ImageSrc is replaced, so that order must stay.
        /// </summary>
        public void SaveIllustration( string pSrcImage )
        {
            string sDestDirectory = CfgVar.THUMBNAIL_STORAGE_PATH + "consumer_" + this.ConsumerId.ToString() + "\\" ;

            Utils.CreateFolder( sDestDirectory ) ;

            // The extension is everything after the last dot, so "photo.large.png" gives "png".
            // With no dot, LastIndexOf returns -1, and the whole source path becomes the
            // extension.
            string sDestImageExtension = pSrcImage.Substring( ( pSrcImage.LastIndexOf( "." ) + 1 ) );
            // The file name is the id followed by an MD5 of the source path joined with an
            // 8-character salt, then the extension.
            string sDestImageName = this.ExperiencePointId.ToString() + Utils.GetMD5( pSrcImage + Utils.GetSalt( 8 ) ) + "." + sDestImageExtension;

            string sDestT1File = sDestDirectory + "T1_" + sDestImageName ;
            string sDestT2File = sDestDirectory + "T2_" + sDestImageName ;
            string sDestPRFile = sDestDirectory + "PR_" + sDestImageName ;

            DeleteIllusFiles();

            if ( File.Exists( sDestT1File ) ) File.Delete( sDestT1File ) ;
            File.Copy( pSrcImage, sDestT1File );

            // A failure while resizing is caught and ignored. The unresized copy stays in place
            // and ImageSrc is still set.
            try
            {
                Utils.PrepareImage( sDestT1File, sDestT1File, CfgVar.BADGE_ILLUSTRATION_T1_WIDTH, CfgVar.BADGE_ILLUSTRATION_T1_HEIGHT ) ;
            }
            catch ( Exception ex )
            {}


            this.ImageSrc = sDestImageName ;
        }

        /// <summary>
        /// Does nothing when ImageSrc is empty. Each of the three prefixed files is deleted in its
        /// own try block, so one failed delete does not stop the others.
        /// </summary>
        public void DeleteIllusFiles()
        {
            string sDestDirectory = CfgVar.THUMBNAIL_STORAGE_PATH + "consumer_" + this.ConsumerId.ToString() + "\\" ;

            if ( !string.IsNullOrEmpty( this.ImageSrc ) )
            {
                try { File.Delete( sDestDirectory + "T1_" + this.ImageSrc ) ; }
                catch ( Exception ex ) {}
                try { File.Delete( sDestDirectory + "T2_" + this.ImageSrc ) ; }
                catch ( Exception ex ) {}
                try { File.Delete( sDestDirectory + "PR_" + this.ImageSrc ) ; }
                catch ( Exception ex ) {}
            }
        }
        #region Traduction
        /// <summary>
        /// Returns the first column of the first result row for pLng, or an empty string when the
        /// dataset is not valid. GetTranslatedDescr works the same way.
        /// </summary>
        public string GetTranslatedLabel( string pLng )
        {
            DataSet ds = Dal.Badge.DalExperiencePoint.GetTranslatedLabel( pLng, this.ExperiencePointId ) ;
            string sLabel = "";
            if( Utils.IsDataSetValid( ds ) )
            {
                sLabel = ds.Tables["result"].Rows[0][0].ToString() ;
            }
            return sLabel;
        }

        public int AddTranslation( string pLng, string pTranslation )
        {
            return Dal.Badge.DalExperiencePoint.AddTranslation(pLng, pTranslation, ExperiencePointId);
        }

        public string GetTranslatedDescr( string pLng )
        {
            DataSet ds = Dal.Badge.DalExperiencePoint.GetTranslatedDescr( pLng, this.ExperiencePointId ) ;
            string sLabel = "";
            if( Utils.IsDataSetValid( ds ) )
            {
                sLabel = ds.Tables["result"].Rows[0][0].ToString() ;
            }
            return sLabel;
        }

        public int AddDescrTranslation( string pLng, string pTranslation )
        {
            return Dal.Badge.DalExperiencePoint.AddDescrTranslation(pLng, pTranslation, ExperiencePointId);
        }
        #endregion

        /// <summary>
        /// Uses only its arguments, not this instance's fields, so any instance can run it.
        /// </summary>
        public DataSet GetExperienceRanking( int pMemberId, int pTop, DateTime pStartDate, DateTime pEndDate )
        {
            return Dal.Badge.DalExperiencePoint.GetExperienceRanking( pMemberId, pTop, pStartDate, pEndDate ) ;
        }
    }
}
