using System;
using System.Data;
using System.Collections.Generic;
using Dal.Tag;
using Dal.Project;
using System.Web;


using System.IO;
using Entities;
using System.Linq;
using kernel;
using System.ComponentModel;


namespace Services
{
    /// <summary>
    /// This class implements Tipi Service
    /// </summary>    
    public static class ServicesTag
    {
        #region GetTags*

        /// <summary>
        /// Gets a tag information from its primary key
        /// </summary>
        /// <param name="tagId">Tag ID</param>
        /// <returns>Tag entity</returns>
        public static EntityTag Get(int tagId)
        {
            // Tags are cached per id and per current culture, so the same tag in two languages
            // gives two cache entries.
            using (var tagDs = galrovex.CacheManager<DataSet>.Get(
                                    string.Format("CachedTag_{0}_{1}", tagId, Common.CurrentCulture),
                                    () => DalTag.TagGetInfo(tagId, Common.CurrentCulture), 5, false))
            {
                var m = new Mapper<EntityTag>();
                return MapDelegates(m.MapRow(tagDs));
            }
        }

        /// <summary>
        /// Gets a tag information
        /// </summary>
        /// <param name="label">Tag Label</param>
        /// <param name="projectId">Project Id</param>
        /// <param name="lng">Language Code</param>
        /// <returns>Tag</returns>
        public static EntityTag GetByLabel(string label, int projectId, string lng = "")
        {
            var m = new Mapper<EntityTag>();
            DataSet ds = DalTag.TagGetInfo2(projectId, label, lng);
            return m.MapRow(ds);
        }

        /// <summary>
        /// Gets a tag information
        /// </summary>
        /// <param name="pExtId">External Id</param>
        /// <param name="pProjectId">Project Id</param>
        /// <param name="lng">Language Code</param>
        /// <returns>Tag</returns>
        public static EntityTag GetByExtId(int pProjectId, string pExtId, string lng = "")
        {
            var m = new Mapper<EntityTag>();
            DataSet ds = DalTag.LoadByExtId(pProjectId, pExtId?.Trim(), lng);
            return m.MapRow(ds);
        }
        #endregion

        #region Drop*

        /// <summary>
        /// Deletes a tag
        /// <remarks>
        /// Tag cannot be deleted if it's attached to a resource
        /// </remarks>
        /// </summary>
        /// <param name="tagId">Tag Id</param>
        /// <returns>True if the tag is deleted</returns>
        public static bool Drop(int tagId)
        {
            return DalTag.DropTag(tagId);
        }
        #endregion
               
        /// <summary>
        /// Gets tag children
        /// </summary>
        /// <param name="themeId">Theme Id</param>
        /// <returns>List of EntityTags</returns>
        public static IEnumerable<EntityTag> GetChildrens(int themeId)
        {
            var m = new Mapper<EntityTag>();
            DataSet ds = DalTag.GetChildrens(themeId, Common.CurrentProjectId);
            return MapDelegates(m.MapList(ds));
        }
               
        /// <summary>
        /// Creates a tag
        /// </summary>
        /// <param name="label">Label</param>
        /// <param name="pIsSystem">Is this a system tag?</param>
        /// <param name="projectId">Project Id</param>
        /// <returns>Tag Id</returns>
        public static int? Create(string label, bool pIsSystem = false, int projectId=0)
        {
            if (projectId == 0)
                projectId = Common.CurrentProjectId;

            if (!string.IsNullOrEmpty(label))
            {
                // Non-system tags are stored in lower case, while system tags keep their case;
                // both are trimmed.
                if (!pIsSystem)
                    label = label.ToLower();
                int tagId;
                // The new id is read from the first cell of the first table, and a value that does
                // not parse becomes 0 rather than null.
                int.TryParse(DalProject.AddTag(label.Trim(), pIsSystem, projectId).Tables[0].Rows[0][0].ToString(),out tagId);
                return tagId;
            }
            else
                return null;

        }
        #region Save*

        /// <summary>
        /// Saves a tag
        /// </summary>
        /// <param name="tag">Tag</param>
        /// <returns>Rows affected</returns>
        public static int Save(EntityTag tag)
        {
            return DalTag.Update(tag);
        }
        #endregion

        #region Illustration*
        /// <summary>
        /// Saves a tag illustration
        /// </summary>
        /// <param name="path">Physical path</param>
        /// <param name="tagId">Tag Id</param>
        /// <param name="projectId">Project Id</param>
        /// <returns>Md5 Name</returns>
        public static string SaveIllustration(string path, int tagId, int projectId)
        {
            string baseDir = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId + "\\";
            galrovex.Utils.CreateFolder(baseDir);
            string extension = Path.GetExtension(path);
            // A random salt makes each file name unique, so a new upload never reuses a cached
            // file name; the tag id is kept as a prefix.
            string md5Name = tagId + galrovex.Utils.GetMD5(path + galrovex.Utils.GetSalt(8)) + extension;

            string t1Path = baseDir + "T1_" + md5Name;
            string t2Path = baseDir + "T2_" + md5Name;
            string prPath = baseDir + "PR_" + md5Name;

            if (File.Exists(t1Path))
                File.Delete(t1Path);
            File.Copy(path, t1Path);
            // A failed resize is ignored and leaves the unresized copy in place as the T1
            // thumbnail.
            try
            {
                galrovex.Utils.PrepareImage(t1Path, t1Path, CfgVar.IDEA_ILLUSTRATION_T1_WIDTH, CfgVar.IDEA_ILLUSTRATION_T1_HEIGHT);
            }
            catch (Exception)
            {
            }

            if (File.Exists(t2Path))
                File.Delete(t2Path);
            File.Copy(path, t2Path);
            try
            {
                galrovex.Utils.PrepareImage(t2Path, t2Path, CfgVar.IDEA_ILLUSTRATION_T2_WIDTH, CfgVar.IDEA_ILLUSTRATION_T2_HEIGHT);
            }
            catch (Exception)
            {

            }

            if (File.Exists(prPath))
                File.Delete(prPath);
            File.Copy(path, prPath);
            // The preview resize is not wrapped, so a failure here throws after both thumbnails
            // have been written.
            galrovex.Utils.ResizeImage(prPath, prPath, CfgVar.PREVIEW_MAX_WIDTH, CfgVar.PREVIEW_MAX_HEIGHT);

            return md5Name;
        }
        #endregion

        #region Tag Translation*
        /// <summary>
        /// Adds a tag translation in a given language
        /// </summary>
        /// <param name="pLng">Language code</param>
        /// <param name="pTranslation">Label or description translation</param>
        /// <param name="tagId">Tag Id</param>
        /// <returns></returns>
        public static int AddTranslation(string pLng, string pTranslation, int tagId)
        {
            return DalTag.AddTranslation(pLng, pTranslation, tagId);
        }

        /// <summary>
        /// Adds a tag description translation in a given language
        /// </summary>
        /// <param name="pLng">Language code</param>
        /// <param name="pTranslation">Label or description translation</param>
        /// <param name="tagId">Tag Id</param>
        /// <returns></returns>
        public static int AddDescrTranslation(string pLng, string pTranslation, int tagId)
        {
            return DalTag.AddDescrTranslation(pLng, pTranslation, tagId);
        }

        /// <summary>
        /// Gets tag's description translation for a given language
        /// </summary>
        /// <param name="id">Tag id</param>
        /// <param name="pLng">Language code</param>
        /// <returns></returns>
        public static string GetTranslatedDescr(int id, string pLng)
        {
            DataSet ds = DalTag.GetTranslatedDescr(pLng, id);
            string strResult = "";
            if (galrovex.Utils.IsDataSetValid(ds))
            {
                strResult = ds.Tables["result"].Rows[0][0].ToString();
            }
            return strResult;
        }

        /// <summary>
        /// Gets the translated label of a tag
        /// </summary>
        /// <param name="pLng">Language code</param>
        /// <param name="tagId">Tag Id</param>
        /// <returns>Translated label or an empty string if no translation has been found</returns>
        public static string GetTranslatedLabel(string pLng, int tagId)
        {
            DataSet ds = DalTag.GetTranslatedLabel(pLng, tagId);
            string strResult = "";
            if (galrovex.Utils.IsDataSetValid(ds))
            {
                strResult = ds.Tables["result"].Rows[0][0].ToString();
            }
            return strResult;
        }

        /// <summary>
        /// Gets the translated label of a tag
        /// </summary>
        /// <param name="tagId">Tag Id</param>
        /// <param name="lng">Language code</param>
        /// <returns>Translated label or an empty string if no translation has been found</returns>
        public static string GetTranslatedLabel(int tagId, string lng)
        {
            DataSet ds = DalTag.GetTranslatedLabel(lng, tagId);
            string strResult = "";
            if (galrovex.Utils.IsDataSetValid(ds))
            {
                strResult = ds.Tables["result"].Rows[0][0].ToString();
            }
            return strResult;
        }
        #endregion
        #region Map*


        /// <summary>
        /// Gets the W3 illustration of a tag
        /// </summary>
        /// <param name="prefix">Thumbnail prefix</param>
        /// <param name="projectId">Project Id</param>
        /// <param name="tag">Tag</param>
        /// <returns>Thumbnail path</returns>
        public static string GetIllustration(string prefix, int projectId, EntityTag tag)
        {
            string baseDir = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId + "\\";
            string illustration = GetIllustrationRecursive(tag.TagId);
            string defaultImage = "/images/thumbnails/T2_default.jpg";
            // The file is checked on disk, and a missing file gives the default thumbnail path
            // instead.
            if (File.Exists(baseDir + prefix + illustration))
            {
                illustration = "/thumbnails/tipi_" + projectId + "/" + prefix + illustration;
                return illustration;
            }
            else
                return defaultImage;
        }

        /// <summary>
        /// Gets the W3 illustration of a tag given its Id
        /// </summary>
        /// <param name="tagId">Tag Id</param>
        /// <returns>Illustration</returns>
        public static string GetIllustrationRecursive(int tagId)
        {
            EntityTag tag = Get(tagId);
            if (tag == null)
                return string.Empty;

            // Without its own illustration, a tag uses its nearest ancestor's; the walk stops when
            // a parent id yields no tag.
            if (string.IsNullOrEmpty(tag.Illustration))
                return GetIllustrationRecursive(tag.ParentCategoryId);
            else
                return tag.Illustration;
        }

        /// <summary>
        /// Map the delegates of entity tag
        /// </summary>
        /// <param name="tag">Tag</param>
        /// <returns></returns>
        public static EntityTag MapDelegates(EntityTag tag)
        {
            if (tag != null)
            {
                tag.GetIllustration = ServicesTag.GetIllustration;
                tag.GetColor = ServicesTag.GetColor;
                tag.GetResource = ServicesIdea.Get;
            }
            return tag;
        }

        /// <summary>
        /// Map delegates
        /// </summary>
        /// <param name="tags">Tags</param>
        /// <returns>Mapped tags</returns>
        public static List<EntityTag> MapDelegates(List<EntityTag> tags)
        {
            foreach (EntityTag tag in tags)
            {
                MapDelegates(tag);
            }
            return tags;
        }


        /// <summary>
        /// Find the affected color of the visible thematic
        /// In the DB, we can find tags with DBColor=NULL or DEFAULT_THEME_COLOR
        /// because the color is stored at the sub-thematic level,
        /// but displayed at the top-thematic level
        /// </summary>
        /// <param name="cat"></param>
        /// <returns>The equivalent hexadecimal color</returns>
        public static string GetColor(EntityTag cat)
        {            
            string result;
            result = cat.DBColor;
            bool testRoot = false;
            EntityTag rootCategory = null;
            int i = 0;

            // Only an empty or default colour sends the lookup up to the parents.
            if ((string.IsNullOrEmpty(cat.DBColor) || cat.DBColor == CfgVar.DEFAULT_THEME_COLOR))
            {
                do{
                    // The climb stops after 10 levels, which guards against cycles in the parent
                    // chain.
                    if(i < 10)
                    {
                        rootCategory = Get(cat.ParentCategoryId);
                        if (rootCategory != null)
                        {
                            // Climbing continues only while the parent has its own parent and
                            // still has no real colour, so a top-level parent's colour is returned
                            // even when it is the default one.
                            testRoot = (rootCategory.ParentCategoryId > 0 && (string.IsNullOrEmpty(rootCategory.DBColor) || rootCategory.DBColor == CfgVar.DEFAULT_THEME_COLOR));
                            if (testRoot)
                                cat = rootCategory;

                            result = rootCategory.DBColor;
                        }
                        else
                        {

                            testRoot = false;
                            result = CfgVar.DEFAULT_THEME_COLOR;
                        }
                        ++i;
                    }
                    else
                        testRoot = false;

                } while (testRoot);

                // An empty result from the last parent falls back to the default colour.
                if (string.IsNullOrEmpty(result))
                    return CfgVar.DEFAULT_THEME_COLOR;
                else
                    return result;
            }

            return cat.DBColor;



        }

        #endregion

        /// <summary>
        /// Gets all the tags
        /// </summary>
        /// <returns>All tags</returns>
        public static IEnumerable<EntityTag> GetAll()
        {
            var m = new Mapper<EntityTag>();
            DataSet ds = DalTag.GetAll();
            return MapDelegates(m.MapList(ds));
        }

        /// <summary>
        /// Gets a tag by community info
        /// </summary>
        /// <param name="projectId">Project Id</param>
        /// <param name="communityId">Community Id</param>
        /// <returns>Tag</returns>
        public static EntityTag GetTagByCommunityId(int projectId, int communityId)
        {
            var m = new Mapper<EntityTag>();
            DataSet ds = DalTag.GetTagByCommunityId(projectId, communityId);
            return MapDelegates(m.MapList(ds)).FirstOrDefault();
        }

        /// <summary>
        /// Updates a category
        /// </summary>
        /// <param name="category">Category</param>
        /// <returns>Number of rows affected</returns>
        public static int UpdateTheme(EntityTag category)
        {
            category.IsCategory = true;
            category.IsSystem = false;
            return DalTag.Update(category);
        }
    }
}
