/*
 * Service layer for badges: each read maps the DataSet from DalBadge or DalBadgeScale into
 * entities with Mapper, and each write reports success from the count the DAL returns. Translated
 * labels and descriptions are read and written per language code. SaveIllustration links the file
 * store to the record: it removes the badge's previous files, copies and resizes the new image
 * into a per-consumer folder, and then saves the new file name through Update.
 */
using Dal.Badge;
using Entities;
using kernel;
using log4net;
using galrovex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace Services
{
    public static class ServicesBadge
    {
        public static EntityBadge Get(int badgeId, string lng = "")
        {
            DataSet ds = DalBadge.Load(badgeId,lng);
            Mapper<EntityBadge> mapper = new Mapper<EntityBadge>();
            return mapper.MapRow(ds);
        }

        public static EntityBadge GetByExtId(string extId)
        {
            DataSet ds = DalBadge.LoadByExtId(extId);
            Mapper<EntityBadge> mapper = new Mapper<EntityBadge>();
            return mapper.MapRow(ds);
        }

        public static EntityBadge Create(string pVerb, string pLabel, string pObjectType)
        {
            // Reloads the new badge by the id that DalBadge.Create returns.
            return Get(DalBadge.Create(pVerb, pLabel, pObjectType));
        }

        public static IEnumerable<EntityBadge> GetAll(string lng)
        {
            DataSet ds = DalBadge.GetAll(lng);
            Mapper<EntityBadge> mapper = new Mapper<EntityBadge>();
            return mapper.MapList(ds);

        }

        public static bool Update(EntityBadge badge)
        {
            bool isSuccess = false;
            // True only when the DAL reports a positive count.
            if (DalBadge.Update(badge.Label, badge.ImageSrc, badge.Verb, badge.Object_Type, badge.TagId, badge.ConsumerId, badge.Description, badge.IsExternal, badge.ExtId, badge.BadgeId) > 0)
            {
                isSuccess = true;
            }
            return isSuccess;

        }
        public static bool Delete(int badgeId)
        {
            return DalBadge.Delete(badgeId);
        }

        public static string SaveIllustration(string pSrcImage, int badgeId, int consumerId)
        {
            // The badge is loaded first so that its current ImageSrc can be deleted before it is
            // replaced.
            EntityBadge badge = Get(badgeId,"");

            // One folder per consumer; for example, consumer 12 gives THUMBNAIL_STORAGE_PATH +
            // "consumer_12\\".
            string pFolder = CfgVar.THUMBNAIL_STORAGE_PATH + "consumer_" + consumerId.ToString() + "\\";
            Utils.CreateFolder(pFolder);
            // The extension is taken from after the last dot of the source path, for example "png"
            // from "logo.png".
            string original_Preview_Ext = pSrcImage.Substring(pSrcImage.LastIndexOf(".") + 1);
            // Combines the badge id with an MD5 of the path plus a fresh 8-character salt, for
            // example "5<hash>.png" for badge 5, so each upload gets a new name.
            string pTargetFileName = badgeId.ToString() + Utils.GetMD5(pSrcImage + Utils.GetSalt(8)) + "." + original_Preview_Ext;

            // Only the T1_ copy is written here; DeleteIllusFiles also removes the T2_ and PR_
            // names.
            string pTargetThumbFullName = pFolder + "T1_" + pTargetFileName;

            //delete old file if exists
            DeleteIllusFiles(consumerId, badge.ImageSrc);


            if (System.IO.File.Exists(pTargetThumbFullName))
            {
                System.IO.File.Delete(pTargetThumbFullName);
            }

            // File.Copy throws if the source is missing; the badge record stays unchanged because
            // Update runs later.
            System.IO.File.Copy(pSrcImage, pTargetThumbFullName);

            try
            {
                // A resize failure is swallowed, which leaves the unresized copy in place under
                // the new name.
                Utils.PrepareImage(pTargetThumbFullName, pTargetThumbFullName, CfgVar.BADGE_ILLUSTRATION_T1_WIDTH, CfgVar.BADGE_ILLUSTRATION_T1_HEIGHT);
            }
            catch (Exception)
            {

            }

            //Update the new srcLogo name
            badge.ImageSrc = pTargetFileName;
            Update(badge);

            // The returned name has no T1_ prefix and matches the value stored in ImageSrc.
            return pTargetFileName;

        }



        public static void DeleteIllusFiles(int consumerId, string imageSrc)
        {
            string pFolder = CfgVar.THUMBNAIL_STORAGE_PATH + "consumer_" + consumerId.ToString() + "\\";

            // An empty imageSrc deletes nothing; each prefix is deleted in its own try block, so
            // one failure does not stop the others.
            if (!string.IsNullOrEmpty(imageSrc))
            {
                try
                {
                    System.IO.File.Delete(pFolder + "T1_" + imageSrc);
                }
                catch (Exception)
                {

                }
                try
                {
                    System.IO.File.Delete(pFolder + "T2_" + imageSrc);
                }
                catch (Exception)
                {

                }
                try
                {
                    System.IO.File.Delete(pFolder + "PR_" + imageSrc);
                }
                catch (Exception)
                {

                }
            }

        }


        public static string GetTranslatedLabel(string pLng, int badgeId)
        {
            return DalBadge.GetTranslatedLabel(badgeId, pLng);

        }



        public static bool AddTranslation(string pLng, string pTranslation, int badgeId)
        {
            bool isSuccess = false;

            if (DalBadge.AddTranslation(badgeId, pLng, pTranslation) > 0)
            {
                isSuccess = true;
            }
            return isSuccess;

        }


        public static string GetTranslatedDescr(string pLng, int badgeId)
        {
            return DalBadge.GetTranslatedDescr(badgeId, pLng);

        }



        public static bool AddDescrTranslation(string pLng, string pTranslation, int badgeId)
        {
            bool isSuccess = false;

            if (DalBadge.AddDescrTranslation(badgeId, pLng, pTranslation) > 0)
            {
                isSuccess = true;
            }
            return isSuccess;

        }

  
        /// <summary>
        /// Badge scales for one badge are read through DalBadgeScale.
        /// </summary>
        public static List<EntityBadgeScale> BadgeScaleGetList(int badgeId)
        {
            Mapper<EntityBadgeScale> mapper = new Mapper<EntityBadgeScale>();
            DataSet ds = DalBadgeScale.BadgeScaleGetList(badgeId);
            return mapper.MapList(ds);
        }

    }
}
