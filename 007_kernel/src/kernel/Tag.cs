/*
 * Wraps the tag entity with database loading, deletion, illustration files and translations. A tag
 * is filled by one of three lookups: by id, by project and label, or by project and external id.
 * Each lookup reads the first row of the "Result" table returned by Dal.Tag.DalTag into the
 * inherited properties. TagId and ProjectId should be set, usually by a load, before Drop, the
 * translation calls, GetParentFullPath or the illustration methods, since those pass them straight
 * to the data layer or build file paths from them. Illustration files live in a per-project folder
 * and are named after the Illustration property.
 */
using System;
using System.Linq;
using System.IO;
using System.Data;
using galrovex;

namespace kernel
{
    /// <summary>
    /// Adds persistence behaviour on top of the fields inherited from Entities.EntityTag; no state
    /// of its own is declared here.
    /// </summary>
    public class Tag : Entities.EntityTag
    {

        #region constructors


        /// <summary>
        /// Leaves every property at its default, for building a tag in memory.
        /// </summary>
        public Tag()
        {

        }

        /// <summary>
        /// Tag constructor by TagId
        /// </summary>
        /// <param name="pTagId"></param>
        public Tag(int pTagId)
        {
            // The Load return value is discarded, so a missing tag leaves every property except
            // TagId at its default.
            Load(pTagId);
        }

        /// <summary>
        /// Tag constructor by Project Id. and Tag label
        /// </summary>
        /// <param name="pProjectId">Project Id.</param>
        /// <param name="pLabel">Tag label</param>
        public Tag(int pProjectId, string pLabel)
        {
            // Passes an empty special category, so any row found for the label is accepted whether
            // or not it is a category or system tag; the -1 for a miss is discarded.
            Load(pProjectId, pLabel, "");
        }

        #endregion

        #region instance methods

        /// <summary>
        /// Load a Tag from the db, by TagId
        /// </summary>
        /// <param name="pTagId"></param>
        /// <returns></returns>
        public int Load(int pTagId)
        {
            // TagId is set before the lookup, so it keeps the requested value even when no row is
            // found.
            TagId = pTagId;
            // The language is fixed to "en-US" for this lookup.
            DataSet oDS = Dal.Tag.DalTag.TagGetInfo(pTagId, "en-US");

            // Every field below comes from the first row only; when the data set is not valid the
            // object keeps its earlier values and the method still returns 1.
            if (Utils.IsDataSetValid(oDS))
            {
                // Nullable columns are checked against DBNull first; a null leaves the property
                // unchanged, except for parent_category and sortcat, which fall back to 0.
                if (oDS.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                    ProjectId = int.Parse(oDS.Tables["Result"].Rows[0]["project_id"].ToString());
                if (oDS.Tables["Result"].Rows[0]["weight"] != DBNull.Value)
                    Weight = int.Parse(oDS.Tables["Result"].Rows[0]["weight"].ToString());
                // label is cast directly, so the column is expected to hold a string.
                Label = (string)oDS.Tables["Result"].Rows[0]["label"];
                if (oDS.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(oDS.Tables["Result"].Rows[0]["cdate"].ToString());
                if (oDS.Tables["Result"].Rows[0]["is_category"] != DBNull.Value)
                    IsCategory = Boolean.Parse(oDS.Tables["Result"].Rows[0]["is_category"].ToString());
                if (oDS.Tables["Result"].Rows[0]["parent_category"] != DBNull.Value)
                    ParentCategoryId = int.Parse(oDS.Tables["Result"].Rows[0]["parent_category"].ToString());
                else
                    ParentCategoryId = 0;
                if (oDS.Tables["Result"].Rows[0]["is_system"] != DBNull.Value)
                    IsSystem = Boolean.Parse(oDS.Tables["Result"].Rows[0]["is_system"].ToString());
                if (oDS.Tables["Result"].Rows[0]["sortcat"] != DBNull.Value)
                    SortCat = int.Parse(oDS.Tables["Result"].Rows[0]["sortcat"].ToString());
                else
                    SortCat = 0;

                // ext_id, illustration and descr go through Utils.Nvl so a null column becomes an
                // empty string.
                ExtId = (String)Utils.Nvl(oDS.Tables["Result"].Rows[0]["ext_id"], "");
                Illustration = (String)Utils.Nvl(oDS.Tables["Result"].Rows[0]["illustration"], String.Empty);
                Description = (String)Utils.Nvl(oDS.Tables["Result"].Rows[0]["descr"], String.Empty);
                // Undeletable is read only by this loader; the other two loaders leave it as it
                // was.
                if (oDS.Tables["Result"].Rows[0]["Undeletable"] != DBNull.Value)
                    Undeletable = Boolean.Parse(oDS.Tables["Result"].Rows[0]["Undeletable"].ToString());

            }

            // Callers cannot tell a hit from a miss by this value.
            return 1;
        }

        /// <summary>
        /// Load a Tag from DB by Project Id and Tag label
        /// </summary>
        /// <param name="pProjectId">Project Id</param>
        /// <param name="pLabel">Tag label</param>
        /// <param name="pSpecialCategory">String for control where is created (cat = category, sys = Topic)</param>
        /// <returns></returns>
        public int Load(int pProjectId, String pLabel, String pSpecialCategory = "")
        {
            // ProjectId and the normalised Label are assigned before the lookup, so they hold the
            // requested values even when -1 is returned.
            ProjectId = pProjectId;
            // Lower-casing and trimming make the lookup ignore case and surrounding spaces: " News
            // " is searched as "news".
            Label = pLabel.ToLower().Trim();

            DataSet oDS = Dal.Tag.DalTag.TagGetInfo2(pProjectId, Label, "");

            if (Utils.IsDataSetValid(oDS))
            {
                // is_system and is_category are read into locals first so the special-category
                // filter can reject the row before any property is touched.
                Boolean isSys = false;
                Boolean isCat = false;
                if (oDS.Tables["Result"].Rows[0]["is_system"] != DBNull.Value)
                    isSys = Boolean.Parse(oDS.Tables["Result"].Rows[0]["is_system"].ToString());


                if (oDS.Tables["Result"].Rows[0]["is_category"] != DBNull.Value)
                    isCat = Boolean.Parse(oDS.Tables["Result"].Rows[0]["is_category"].ToString());

                // The filter is case-insensitive: empty accepts any row, "cat" needs is_category
                // true and "sys" needs is_system true; any other non-empty value never matches.
                // For example "CAT" with is_category false returns -1 and leaves the remaining
                // fields unchanged.
                if (String.IsNullOrEmpty(pSpecialCategory) || (pSpecialCategory.ToLower() == "cat" && isCat) || (pSpecialCategory.ToLower() == "sys" && isSys))
                {
                    // Unlike Load(int), this path does not read the label column; Label keeps the
                    // normalised input.
                    if (oDS.Tables["Result"].Rows[0]["tag_id"] != DBNull.Value)
                        TagId = int.Parse(oDS.Tables["Result"].Rows[0]["tag_id"].ToString());

                    if (oDS.Tables["Result"].Rows[0]["weight"] != DBNull.Value)
                        Weight = int.Parse(oDS.Tables["Result"].Rows[0]["weight"].ToString());
                    if (oDS.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                        CreationDate = DateTime.Parse(oDS.Tables["Result"].Rows[0]["cdate"].ToString());
                    if (oDS.Tables["Result"].Rows[0]["is_category"] != DBNull.Value)
                        IsCategory = Boolean.Parse(oDS.Tables["Result"].Rows[0]["is_category"].ToString());
                    if (oDS.Tables["Result"].Rows[0]["parent_category"] != DBNull.Value)
                        ParentCategoryId = int.Parse(oDS.Tables["Result"].Rows[0]["parent_category"].ToString());
                    else
                        ParentCategoryId = 0;
                    if (oDS.Tables["Result"].Rows[0]["is_system"] != DBNull.Value)
                        IsSystem = Boolean.Parse(oDS.Tables["Result"].Rows[0]["is_system"].ToString());
                    if (oDS.Tables["Result"].Rows[0]["sortcat"] != DBNull.Value)
                        SortCat = int.Parse(oDS.Tables["Result"].Rows[0]["sortcat"].ToString());
                    else
                        SortCat = 0;

                    ExtId = (String)Utils.Nvl(oDS.Tables["Result"].Rows[0]["ext_id"], "");
                    Illustration = (String)Utils.Nvl(oDS.Tables["Result"].Rows[0]["illustration"], String.Empty);
                    Description = (String)Utils.Nvl(oDS.Tables["Result"].Rows[0]["descr"], String.Empty);

                    return 1;
                }

                // A row exists but is not the requested kind.
                return -1;
            }

            // No row was found for this project and label.
            return -1;
        }

        /// <summary>
        /// Load a Tag from DB by Project Id and Tag ExtId (external identifier)
        /// </summary>
        /// <param name="pProjectId">Project Id</param>
        /// <param name="pExtId">Tag External Id</param>
        /// <returns></returns>
        public int LoadByExtId(int pProjectId, String pExtId)
        {
            // ExtId is set to the argument first and then replaced by the row's ext_id, or an
            // empty string, when a row is found.
            ProjectId = pProjectId;
            ExtId = pExtId;

            // The third argument is passed as null.
            DataSet oDS = Dal.Tag.DalTag.LoadByExtId(pProjectId, pExtId, null);

            if (Utils.IsDataSetValid(oDS))
            {
                if (oDS.Tables["Result"].Rows[0]["tag_id"] != DBNull.Value)
                    TagId = int.Parse(oDS.Tables["Result"].Rows[0]["tag_id"].ToString());
                Label = (string)oDS.Tables["Result"].Rows[0]["label"];

                if (oDS.Tables["Result"].Rows[0]["weight"] != DBNull.Value)
                    Weight = int.Parse(oDS.Tables["Result"].Rows[0]["weight"].ToString());
                if (oDS.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(oDS.Tables["Result"].Rows[0]["cdate"].ToString());
                if (oDS.Tables["Result"].Rows[0]["is_category"] != DBNull.Value)
                    IsCategory = Boolean.Parse(oDS.Tables["Result"].Rows[0]["is_category"].ToString());
                if (oDS.Tables["Result"].Rows[0]["parent_category"] != DBNull.Value)
                    ParentCategoryId = int.Parse(oDS.Tables["Result"].Rows[0]["parent_category"].ToString());
                else
                    ParentCategoryId = 0;
                if (oDS.Tables["Result"].Rows[0]["is_system"] != DBNull.Value)
                    IsSystem = Boolean.Parse(oDS.Tables["Result"].Rows[0]["is_system"].ToString());
                if (oDS.Tables["Result"].Rows[0]["sortcat"] != DBNull.Value)
                    SortCat = int.Parse(oDS.Tables["Result"].Rows[0]["sortcat"].ToString());
                else
                    SortCat = 0;

                ExtId = (String)Utils.Nvl(oDS.Tables["Result"].Rows[0]["ext_id"], "");
                Illustration = (String)Utils.Nvl(oDS.Tables["Result"].Rows[0]["illustration"], String.Empty);
                Description = (String)Utils.Nvl(oDS.Tables["Result"].Rows[0]["descr"], String.Empty);

                // 1 means a row was found; the -1 below means none, with only ProjectId and ExtId
                // changed.
                return 1;
            }

            return -1;
        }

        /// <summary>
        /// delete a Tag from the db
        /// return true if deleted properly
        /// </summary>
        /// <returns>Return true if deleted properly</returns>
        public bool Drop()
        {
            // Only TagId is passed to the data layer, and its result is returned as is.
            return Dal.Tag.DalTag.DropTag(TagId);
        }

        /// <summary>
        /// Save the illustration of the Tag
        /// </summary>
        /// <param name="pSrcImage"></param>
        public void SaveIllustration(String pSrcImage)
        {
            // Files for all tags of a project share one folder under THUMBNAIL_STORAGE_PATH, named
            // "tipi_" plus the project id with a trailing backslash; CreateFolder is called on
            // every save.
            String tipiPath = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + ProjectId.ToString() + "\\";
            Utils.CreateFolder(tipiPath);

            // The extension is the text after the last dot; a path with no dot gives -1 + 1 = 0,
            // so the whole path becomes the extension.
            String sExt = pSrcImage.Substring(pSrcImage.LastIndexOf(".") + 1);

            // The name joins TagId, the MD5 of the source path plus the value of Utils.GetSalt(8),
            // and the extension; for tag 42 and "a.png" it is "42", then the hash, then ".png".
            string sFileName = TagId.ToString() + Utils.GetMD5(pSrcImage + Utils.GetSalt(8)) + "." + sExt;
            // The three copies share the base name and differ by prefix: T1_ and T2_ for the two
            // thumbnail sizes, PR_ for the preview.
            String sFileNameThumb1 = tipiPath + "T1_" + sFileName;
            String sFileNameThumb2 = tipiPath + "T2_" + sFileName;
            String sFileNamePreview = tipiPath + "PR_" + sFileName;

            // Must run while Illustration still holds the previous file name, since
            // DeleteIllusFiles builds its paths from it.
            DeleteIllusFiles();

            if (File.Exists(sFileNameThumb1))
                File.Delete(sFileNameThumb1);
            // File.Copy without overwrite throws if the target exists, hence the delete just
            // above.
            File.Copy(pSrcImage, sFileNameThumb1);
            try
            {
                // Resizes the T1 copy in place; a failure is caught and ignored, leaving the copy
                // at its source size.
                Utils.PrepareImage(sFileNameThumb1, sFileNameThumb1, CfgVar
                .IDEA_ILLUSTRATION_T1_WIDTH, CfgVar
                .IDEA_ILLUSTRATION_T1_HEIGHT);
            }
            catch (Exception ex) { }

            if (File.Exists(sFileNameThumb2))
                File.Delete(sFileNameThumb2);
            File.Copy(pSrcImage, sFileNameThumb2);
            try
            {
                Utils.PrepareImage(sFileNameThumb2, sFileNameThumb2, CfgVar
                .IDEA_ILLUSTRATION_T2_WIDTH, CfgVar
                .IDEA_ILLUSTRATION_T2_HEIGHT);
            }
            catch (Exception ex) { }

            if (File.Exists(sFileNamePreview))
                File.Delete(sFileNamePreview);
            File.Copy(pSrcImage, sFileNamePreview);
            // Unlike the thumbnails, the preview resize is not wrapped in try, so a failure here
            // propagates and Illustration is not updated.
            Utils.ResizeImage(sFileNamePreview, sFileNamePreview, CfgVar
            .PREVIEW_MAX_WIDTH, CfgVar.PREVIEW_MAX_HEIGHT);

            // Only the in-memory property changes; nothing in this method writes it to the
            // database.
            Illustration = sFileName;

        }

        /// <summary>
        /// Delete the illustration files
        /// </summary>
        public void DeleteIllusFiles()
        {
            // Must match the folder built in SaveIllustration, since both derive it from ProjectId
            // the same way.
            String tipiPath = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + ProjectId.ToString() + "\\";

            // With no illustration recorded there is nothing to remove.
            if (!String.IsNullOrEmpty(Illustration))
            {
                // Each delete has its own try so a failure on one file does not stop the others.
                try
                {
                    File.Delete(tipiPath + "T1_" + Illustration);
                }
                catch (Exception ex) { }
                try
                {
                    File.Delete(tipiPath + "T2_" + Illustration);
                }
                catch (Exception ex) { }
                try
                {
                    File.Delete(tipiPath + "PR_" + Illustration);
                }
                catch (Exception ex) { }
            }


        }

        /// <summary>
        /// Return the Translated label of the tag
        /// </summary>
        /// <param name="pLng">language code (en-US, es-ES...)</param>
        /// <returns></returns>
        public String GetTranslatedLabel(String pLng)
        {
            // Only TagId is used to find the translation.
            DataSet oDs = Dal.Tag.DalTag.GetTranslatedLabel(pLng, TagId);

            String sResult = "";
            // When no translation row exists the empty string is returned.
            if (Utils.IsDataSetValid(oDs))
            {
                // Takes the first column of the first row of the "result" table.
                sResult = oDs.Tables["result"].Rows[0][0].ToString();
            }

            return sResult;
        }

        /// <summary>
        /// Add a translation for the Label to a language
        /// </summary>
        /// <param name="pLng">language code (en-US, es-ES...)</param>
        /// <param name="pTranslation">Translation of the label</param>
        /// <returns></returns>
        public Int32 AddTranslation(String pLng, String pTranslation)
        {
            // Returns the data layer's integer result unchanged.
            return Dal.Tag.DalTag.AddTranslation(pLng, pTranslation, TagId);
        }

        /// <summary>
        /// Get the Description translation for a language
        /// </summary>
        /// <param name="pLng">language code (en-US, es-ES...)</param>
        /// <returns></returns>
        public String GetTranslatedDescr(String pLng)
        {
            DataSet oDs = Dal.Tag.DalTag.GetTranslatedDescr(pLng, TagId);

            String sResult = "";
            if (Utils.IsDataSetValid(oDs))
            {
                sResult = oDs.Tables["result"].Rows[0][0].ToString();
            }

            return sResult;
        }

        /// <summary>
        /// Add a translation for the Description to a language
        /// </summary>
        /// <param name="pLng">language code (en-US, es-ES...)</param>
        /// <param name="pTranslation">Translation of the Description</param>
        /// <returns></returns>
        public Int32 AddDescrTranslation(String pLng, String pTranslation)
        {
            return Dal.Tag.DalTag.AddDescrTranslation(pLng, pTranslation, TagId);
        }

        /// <summary>
        /// Return the labels of tho parent path, for breadcrumb use
        /// </summary>
        /// <param name="pLng">language code (en-US, es-ES...)</param>
        /// <returns>Dataset with de tagId and the label for each category found</returns>
        public DataSet GetParentFullPath(string pLng = "")
        {
            // An empty pLng is passed through as is; ProjectId and TagId both come from the loaded
            // tag.
            return Dal.Tag.DalTag.GetParentFullPath(pLng, ProjectId, TagId);
        }

        #endregion

    }
}
