using Dal.Tag;

namespace kernel
{
    /// <summary>
    /// This class describes an idea category.
    /// </summary>
    public class Category : Tag
    {
        #region Properties

        /// <summary>
        /// Gets or sets the category unique identifier.
        /// </summary>
        public int CategoryId
        {
            // CategoryId is an alias of the base TagId, so both always hold the same value.
            get { return TagId; }
            set { TagId = value; }
        }

        /// <summary>
        /// Gets or sets the category label.
        /// </summary>
        public new string Label
        {
            // These members use new to hide the base members and forward to them, so they read and
            // write the same storage.
            get { return base.Label; }
            set { base.Label = value; }
        }

        /// <summary>
        /// Gets or sets the category sort number.
        /// </summary>
        public new int SortCat
        {
            get { return base.SortCat; }
            set { base.SortCat = value; }
        }

        /// <summary>
        /// Gets or sets the category parent id.
        /// </summary>
        public new int ParentCategoryId
        {
            get { return base.ParentCategoryId; }
            set { base.ParentCategoryId = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Category()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pCategoryId"></param>
        public Category(int pCategoryId)
        {
            Load(pCategoryId);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pProjectId"></param>
        /// <param name="pLabel"></param>
        public Category(int pProjectId, string pLabel)
        {
            // The "cat" type restricts the label lookup to categories within the project.
            Load(pProjectId, pLabel, "cat");	//type fixed value
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create a category according to the given project id and label.
        /// </summary>
        /// <param name="pProjectId"></param>
        /// <param name="pLabel"></param>
        /// <returns></returns>
        public int Create(int pProjectId, string pLabel, int pSortCat, int pParentId)
        {
            // An empty string is passed as the last Create argument; a non-positive result skips
            // every following step.
            int categoryId = DalTag.Create(pProjectId, pLabel, pSortCat, pParentId, "");

            if (categoryId > 0)
            {
                // Retrieving canonical project info (created by database procedures and triggers)
                Load(categoryId);

                // Updating more info available on interface
                if (pSortCat > 0)
                    SortCat = pSortCat;
                // Update runs even when pSortCat is not positive, which writes back the values
                // Load just read.
                Update();

                // When a parent is requested, it is set; the returned value stays the new category id.
                if (pParentId > 0)
                    SetParent(pParentId);
            }

            return categoryId;

        }

        /// <summary>
        /// Create a category according to the given project id and label.
        /// </summary>
        /// <param name="pProjectId"></param>
        /// <param name="pLabel"></param>
        /// <returns></returns>
        public int Create(int pProjectId, string pLabel)
        {
            // A value of -1 for both sort and parent means that neither is applied after creation.
            return Create(pProjectId, pLabel, -1, -1);
        }

        /// <summary>
        /// Updates the category.
        /// </summary>
        /// <returns></returns>
        /// 
        public int Update()
        {
            return DalTag.Update(Label, Description, Illustration, Video, VideoType, TagId, SortCat, ExtId);
        }

        /// <summary>
        /// Drops a category from treasury. Only categories without children may be dropped.
        /// </summary>
        /// <returns></returns>
        public bool Drop()
        {
            // The comment above limits dropping to categories without children.
            return DalTag.DropCategory(TagId);
        }

        /// <summary>
        /// Changes the category's parent.
        /// </summary>
        /// <param name="pNewParentId"></param>
        /// <returns></returns>
        public int SetParent(int pNewParentId)
        {
            return DalTag.SetParent(pNewParentId, TagId);
        }

        #endregion
    }

}
