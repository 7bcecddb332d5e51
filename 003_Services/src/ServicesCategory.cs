using System;
using System.Data;
using Dal.Tag;
using Entities;

namespace Services
{
    /// <summary>
    /// This is the category business service access layer
    /// </summary>
    public static class ServicesCategory
    {
        #region Get*

        /// <summary>
        /// Get info about a category
        /// </summary>
        /// <param name="categoryId">Category Id</param>
        /// <param name="lng">Culture language code</param>
        /// <returns>EntityCategory</returns>
        public static EntityCategory Get(int categoryId, string lng = "")
        {
            // An empty or whitespace language falls back to the current culture.
            if (string.IsNullOrWhiteSpace(lng))
                lng = Common.CurrentCulture;

            var m = new Mapper<EntityCategory>();
            DataSet ds = DalTag.TagGetInfo(categoryId, lng);

            // The category gets its resource delegate here, while GetByExtId and Create return
            // categories without it unless Get is used.
            return MapDelegates(m.MapRow(ds));
        }

        private static EntityCategory MapDelegates(EntityCategory entityCategory)
        {
            if (entityCategory != null)
                entityCategory.GetResource = ServicesIdea.Get;

            return entityCategory;
        }

        /// <summary>
        /// Get info about a category
        /// </summary>
        /// <param name="projectId">Project Id</param>
        /// <param name="extId">Category external Id</param>
        /// <returns>EntityCategory</returns>
        public static EntityCategory GetByExtId(int projectId, string extId)
        {
            // The external id is trimmed, and a null external id stays null.
            DataSet ds = DalTag.LoadByExtId(projectId, extId?.Trim(), null);
            var m = new Mapper<EntityCategory>();
            return m.MapRow(ds);
        }
        #endregion

        #region Create

        /// <summary>
        /// Creates a category
        /// </summary>
        /// <param name="projectId">Project id</param>
        /// <param name="label">Label</param>
        /// <param name="sortCat">Sort order</param>
        /// <param name="parentId">Parent Id</param>
        /// <param name="extId">Category external Id</param>
        /// <returns>EntityCategory</returns>
        public static EntityCategory Create(int projectId, string label, int sortCat = 0, int parentId = 0, string extId = "")
        {
            int catId = DalTag.Create(projectId, label, sortCat, parentId, extId);
            return Get(catId);
        }
        #endregion

        /// <summary>
        /// Updates a category
        /// </summary>
        /// <param name="category">Category</param>
        /// <returns>Number of rows affected</returns>
        public static int UpdateTheme(EntityCategory category)
        {
            // Saving through this method always turns the tag into a non-system category, whatever
            // flags the caller set.
            category.IsCategory = true;
            category.IsSystem = false;
            return DalTag.Update(category);
        }
        /// <summary>
        /// Delete a category
        /// </summary>
        /// <param name="categoryId">category Id</param>
        /// <returns>True if the category is deleted</returns>
        public static bool Drop(int categoryId, string extPropThematic = "")
        {
            return DalTag.DropCategory(categoryId, extPropThematic); 
        }
    }

    #region Nested Category Class Business Layer
    /// <summary>
    /// This is the nested category class business layer
    /// </summary>
    public class ServicesNestedCat : EntityNestedTag
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ServicesNestedCat()
        {

        }
    }
    #endregion
}
