using System;
using System.Data;
using galrovex;
using Dal.Badge;
using Entities;
using kernel.Mappers;

namespace kernel
{
    /// <summary>
    /// Badge reads and writes EntityBadge rows through DalBadge.
    /// </summary>
    public class Badge : EntityBadge
    {
        #region Contructors
        public Badge() { }

        public Badge(int pBadgeId) { Load(pBadgeId); }
        #endregion Constructors

        #region Methods
        #region public
        /// <summary>
        /// Loading from database to object EntityBadge
        /// </summary>
        public int Load(int pBadgeId)
        {

            // The id comes from the argument, and Load returns 1 whatever the query finds.
            this.BadgeId = pBadgeId;

            DataSet ds = DalBadge.Load(pBadgeId, "");
            
            MapperBadge.Badge(this, ds);
            
            return 1;
        }

        /// <summary>
        /// Loading from database to object EntityBadge
        /// </summary>
        public int LoadByExtId(string pExtId)
        {
            // Returns -1 when no badge id above zero matches the external id.
            int iBadgeId = MapperBadge.BadgeId(DalBadge.LoadByExtId(pExtId));

            if (iBadgeId > 0)
            {
                return Load(iBadgeId);
            }
            else
            {
                return -1;
            }


        }

        public int Create(string pVerb, string pLabel, string pObjectType)
        {
            return DalBadge.Create(pVerb, pLabel,pObjectType);
        }

        public DataSet LoadBadgeScale()
        {
            return DalBadge.LoadBadgeScale(this.BadgeId);
        }

        /// <summary>
        /// Función que actualiza un objeto EntityBadge a la base de datos.
        /// </summary>
        /// <returns>Devuelve un entero mayor que 0 si el objeto ha sido actualizado o, un entero menor
        /// que 1 en otros casos.</returns>
        public int Update()
        {
            return DalBadge.Update(Label, ImageSrc, Verb, Object_Type, TagId, ConsumerId,
                                   Description, IsExternal, ExtId,BadgeId);
        }

        /// <summary>
        /// Función que elimina un objeto EntityBadge en la base de datos.
        /// </summary>
        /// <returns>Devuevle true en caso de haberse eliminado con éxito y false en otro caso.</returns>
        public bool Delete()
        {
            return DalBadge.Delete(BadgeId);
        }

        /// <summary>
        /// Sets ImageSrc without saving it, so call Update afterwards to store the new name.
        /// </summary>
        public void SaveIllustration(string pSrcImage)
        {
            string BadgeDir = CfgVar.THUMBNAIL_STORAGE_PATH + "consumer_" + ConsumerId.ToString() + "\\";
            
            //create folder (if necessary)
            Utils.CreateFolder(BadgeDir);

            //get image extension
            string FileExt = pSrcImage.Substring(pSrcImage.LastIndexOf(".") + 1);

            //generate a unique file name in the destination directory
            string FinalFileName = BadgeId.ToString() + Utils.GetMD5(pSrcImage + Utils.GetSalt(8)) + "." + FileExt;

            // Files go in the consumer's folder, e.g. "T1_" + BadgeId + hash + "." + extension.
            string FinalDestinationPathT1 = BadgeDir + "T1_" + FinalFileName;

            //erase old files if necessary
            DeleteIllusFiles();

            //copy source file to T1 
            if (System.IO.File.Exists(FinalDestinationPathT1))
            {
                System.IO.File.Delete(FinalDestinationPathT1);
            }
            System.IO.File.Copy(pSrcImage, FinalDestinationPathT1);
            // If resizing fails, the unresized copy is kept.
            try { Utils.PrepareImage(FinalDestinationPathT1, FinalDestinationPathT1, CfgVar.BADGE_ILLUSTRATION_T1_WIDTH, CfgVar.BADGE_ILLUSTRATION_T1_HEIGHT); }
            catch (Exception) { }

            //put the magic path into DB
            ImageSrc = FinalFileName;
        }

        public void DeleteIllusFiles()
        {
            //delete old
            string BadgeDir = CfgVar.THUMBNAIL_STORAGE_PATH + "consumer_" + ConsumerId.ToString() + "\\";

            // Clears the T1_, T2_ and PR_ variants, although only T1_ is written here.
            if (!String.IsNullOrEmpty(ImageSrc))
            {
                try { System.IO.File.Delete(BadgeDir + "T1_" + ImageSrc); }
                catch (Exception) { }
                try { System.IO.File.Delete(BadgeDir + "T2_" + ImageSrc); }
                catch (Exception) { }
                try { System.IO.File.Delete(BadgeDir + "PR_" + ImageSrc); }
                catch (Exception) { }
            }
        }

        #region Translation
        public string GetTranslatedLabel(string pLng)
        {
            return DalBadge.GetTranslatedLabel(BadgeId, pLng);
        }

        public int AddTranslation(string pLng, string pTranslation)
        {
            return DalBadge.AddTranslation(BadgeId, pLng, pTranslation);
        }

        public string GetTranslatedDescr(string pLng)
        {
            return DalBadge.GetTranslatedDescr(BadgeId, pLng);
        }

        public int AddDescrTranslation(string pLng, string pTranslation)
        {
            return DalBadge.AddDescrTranslation(BadgeId, pLng, pTranslation);
        }
        #endregion translation
        
        #region static

        public static DataSet BadgeScaleGetList(int badgeId)
        {
            return Dal.Badge.DalBadgeScale.BadgeScaleGetList(badgeId);
        }
        #endregion static
        #endregion public
        #endregion Methods
    }
}
