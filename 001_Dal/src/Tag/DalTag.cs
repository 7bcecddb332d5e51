/*
 * Manages the tags of a project in dbo.Tag. Tags are created through projectAddCategory with an
 * output id and updated as whole rows from loose arguments or from an EntityTag. The class also
 * changes a tag's parent, deletes tags and stores per-language label and description translations.
 * Lookups go by id, label, external id or community. Each method opens its own SQLConn, runs one
 * command and closes it, and no state is held between calls. Most statements are assembled as text
 * with strings passed through Utils.txt2sql, while Create, SetParent and GetTagByCommunityId use
 * typed SqlParameters.
 */
using Entities;
using galrovex;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

namespace Dal.Tag 
{
    public static class DalTag
    {
        public static int Create(int pProjectId, string pLabel, int pSortCat = 0, int pParentId = 0, string extId = "")
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmdAdd = new SqlCommand("projectAddCategory", conn.Connection);
            cmdAdd.CommandType = CommandType.StoredProcedure;
            cmdAdd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmdAdd.Parameters.Add(new SqlParameter("@Label", SqlDbType.NVarChar, 120));
            SqlParameter param2 = new SqlParameter("@CategoryId", SqlDbType.Int);
            param2.Direction = ParameterDirection.Output;
            cmdAdd.Parameters.Add(param2);
            // The label is trimmed first and then cut to 120 characters to match the @Label size,
            // so "  Sport  " is sent as "Sport".
            string value = pLabel.Trim();
            if (value.Length > 120)
                value = value.Substring(0, 120);
            cmdAdd.Parameters["@ProjectId"].Value = pProjectId;
            cmdAdd.Parameters["@Label"].Value = value;
            // SortCat, ParentId and ExtId are added only when set (positive, or non-empty), so a
            // call with the defaults sends just @ProjectId, @Label and the output parameter.
            if (pSortCat > 0)
            {
                cmdAdd.Parameters.Add(new SqlParameter("@SortCat", SqlDbType.Int));
                cmdAdd.Parameters["@SortCat"].Value = pSortCat;
            }
            if (pParentId > 0)
            {
                cmdAdd.Parameters.Add(new SqlParameter("@ParentId", SqlDbType.Int));
                cmdAdd.Parameters["@ParentId"].Value = pParentId;
            }

            if(!string.IsNullOrEmpty(extId))
            {
                cmdAdd.Parameters.Add(new SqlParameter("@ExtId", SqlDbType.NVarChar, 50));
                cmdAdd.Parameters["@ExtId"].Value = extId;
            }
            
            int tagId = -1;
            try
            {
                cmdAdd.ExecuteNonQuery();
                // A DBNull output becomes an empty string that int.Parse rejects, which also
                // yields -11.
                tagId = int.Parse(cmdAdd.Parameters["@CategoryId"].Value.ToString());
            }
            catch (Exception)
            {
                // Exception not manage in order to have normal error code
                tagId = -11;
            }
            conn.CloseConnection();
            return tagId;
        }
        /// <summary>
        /// Returns the child rows of tag themeId within the project, as given by
        /// dbo.tagGetChildrens.
        /// </summary>
        public static System.Data.DataSet GetChildrens(int themeId, int projectId)
        {
            // Open the connection
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string req = "EXEC dbo.tagGetChildrens @TagId=" + themeId.ToString() + ", @ProjectId=" + projectId.ToString();

            // Fill the data set with all nodes
            System.Data.DataSet ds = conn.FillDataSet(req);
            // Close the connection
            conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Rewrites the tag row from loose values. label must not be null and is cut to 120
        /// characters, and an empty description stores NULL. sortcat, type, color, ext_id,
        /// illustration and the video columns are always written, so the defaults 0 and ""
        /// overwrite stored values.
        /// </summary>
        public static int Update(string label, string description, string illustration, string video, string videoType, int tagId, int sortCat = 0, string extId = "", int parentId = 0, bool? undeletable = null, bool? isCategory = null, bool? isSystem = null, int type = 0, string color = "")
        {           
            string req = "UPDATE dbo.Tag SET "
                + " label = N" + Utils.txt2sql(label.Substring(0, Math.Min(120, label.Length)))
                + ", descr = " + (string.IsNullOrEmpty(description) ? "NULL" :"N" + Utils.txt2sql(description))
                + ", sortcat = " + sortCat.ToString()
                + ", ext_id = " + Utils.txt2sql(extId, true)
                + ", illustration = " + Utils.txt2sql(illustration, true)
                 + ", type = " + type.ToString()
                  + ", color = " + Utils.txt2sql(color)
                + ", Video = " + Utils.txt2sql(video, true)
                + ", VideoType = " + Utils.txt2sql(videoType, true);
            // The three nullable flags are written only when they have a value; null keeps the
            // stored flag.
            if (undeletable.HasValue)
            {
               req +=", Undeletable = " + (undeletable.Value ? 1 : 0).ToString();
            }
            if(isCategory.HasValue)
            {
                req += ", is_category = " + (isCategory.Value ? 1 : 0).ToString();
            }
            if (isSystem.HasValue)
            {
                req += ", is_system = " + (isSystem.Value ? 1 : 0).ToString();
            }             
            // A parentId of 0 or less detaches the tag by appending ", parent_category=NULL".
            if (parentId > 0)
            {
                req += ", parent_category=" + parentId.ToString();
            }
            else
            {
                req += ", parent_category=NULL";
            }
            req += " WHERE tag_id = " + tagId.ToString();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(req);
            conn.CloseConnection();
            return 1;
        }
        
        /// <summary>
        /// Rewrites the tag from an EntityTag. Unlike the other overload, sortcat is written only
        /// when SortCat is positive and all three flags are always written. CommunityEnabled and
        /// DisplayOnHomePage count as 0 when null.
        /// </summary>
        public static int Update(EntityTag keyword)
        {
            string req = "UPDATE dbo.Tag SET "
                + " label = N" + Utils.txt2sql(keyword.Label.Substring(0, Math.Min(120, keyword.Label.Length)))
                + ", descr = " + (string.IsNullOrEmpty(keyword.Description) ? "NULL" : "N" + Utils.txt2sql(keyword.Description))
                + (keyword.SortCat > 0 ? ", sortcat = " + keyword.SortCat.ToString() : "")
                + ", ext_id = " + Utils.txt2sql(keyword.ExtId, true)
                + ", illustration = " + Utils.txt2sql(keyword.Illustration, true)
                + ", type = " + ((int)keyword.Type).ToString()
                + ", color = " + Utils.txt2sql(keyword.DBColor)
                + ", Video = " + Utils.txt2sql(keyword.Video, true)
                + ", VideoType = " + Utils.txt2sql(keyword.VideoType, true)
                + ", Undeletable = " + (keyword.Undeletable ? 1 : 0).ToString()
                + ", is_category = " + (keyword.IsCategory ? 1 : 0).ToString()
                + ", is_system = " + (keyword.IsSystem ? 1 : 0).ToString()                
                + ", CommunityEnabled = " + (keyword.CommunityEnabled.GetValueOrDefault() ? 1 : 0).ToString()
                + ", DisplayOnHomePage = " + (keyword.DisplayOnHomePage.GetValueOrDefault() ? 1 : 0).ToString();
            // CommunityId and ResourceId are added only when not null, so a null keeps the stored
            // value rather than clearing it.
            if (keyword.CommunityId != null)
            {
                req += ", CommunityId=" + keyword.CommunityId.ToString();
            }

            // Same rule as the other overload: a ParentCategoryId of 0 or less stores NULL.
            if (keyword.ParentCategoryId > 0)
            {
                req += ", parent_category=" + keyword.ParentCategoryId.ToString();
            }
            else
            {
                req += ", parent_category=NULL";
            }

            if (keyword.ResourceId != null)
            {
                req += ", ResourceId=" + keyword.ResourceId.ToString();
            }
            

            req += " WHERE tag_id = " + keyword.TagId.ToString();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(req);
            conn.CloseConnection();
            return 1;
        }

        /// <summary>
        /// Runs dbo.projectDropCategory and reports true when the count from conn.ExecuteNonQuery
        /// is zero or more. The thematic key is passed only when non-empty.
        /// </summary>
        public static bool DropCategory(int tagId, string extPropThematic = "")
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.projectDropCategory @CategoryId=" + tagId.ToString();            
            if(!string.IsNullOrEmpty(extPropThematic))
            {
                request += " ,@IdeaExtPropKeyThematic=" + Utils.txt2sql(extPropThematic);
            }
            
            int nr = conn.ExecuteNonQuery(request);
            conn.CloseConnection();
            return (nr >= 0);
        }
      
        /// <summary>
        /// Asks categorySetParent to move the tag and compares the procedure's return value with
        /// the requested parent. Requesting 7 and getting 7 back yields 1, and getting anything
        /// else yields -1. Exceptions from the call are not caught here.
        /// </summary>
        public static int SetParent(int pNewParentId, int tagId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmnd = new SqlCommand("categorySetParent", conn.Connection);
            cmnd.CommandType = CommandType.StoredProcedure;
            cmnd.Parameters.Add(new SqlParameter("@CategoryId", SqlDbType.Int));
            cmnd.Parameters.Add(new SqlParameter("@ParentId", SqlDbType.Int));
            SqlParameter param = new SqlParameter("@Return_Value", DbType.Int32);
            param.Direction = ParameterDirection.ReturnValue;
            cmnd.Parameters.Add(param);
            cmnd.Parameters["@CategoryId"].Value = tagId;
            cmnd.Parameters["@ParentId"].Value = pNewParentId;
            cmnd.ExecuteNonQuery();
            int newParentId = int.Parse(cmnd.Parameters["@Return_Value"].Value.ToString());
            conn.CloseConnection();
            return (newParentId != pNewParentId) ? -1 : 1;
        }

        /// <summary>
        /// Loads one tag for language lng, which defaults to "en-US" and is always sent.
        /// </summary>
        public static System.Data.DataSet TagGetInfo(int pTagId, string lng = "en-US")
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.tagGetInfo @TagId=" + pTagId.ToString() + ", @Lng=" + Utils.txt2sql(lng);
            System.Data.DataSet lDataSet = conn.FillDataSet(request);
            conn.CloseConnection();
            return lDataSet;
        }

        public static System.Data.DataSet TagGetInfo2(int pProjectId, string pLabel, string lng = "")
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.tagGetInfo2 @ProjectId=" + pProjectId.ToString() + ", @Label=N" + Utils.txt2sql(pLabel);
            if (!string.IsNullOrEmpty(lng))
                request += ", @Lng=" + Utils.txt2sql(lng);
            System.Data.DataSet lDataSet = conn.FillDataSet(request);
            conn.CloseConnection();
            return lDataSet;
        }
        public static System.Data.DataSet LoadByExtId(int pProjectId, string pExtId, string lng = null)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.tagGetInfo3 @ProjectId=" + pProjectId.ToString() + ", @ExtId=" + Utils.txt2sql(pExtId) + ", @Lng=" + Utils.txt2sql(lng);
            System.Data.DataSet lDataSet = conn.FillDataSet(request);
            conn.CloseConnection();
            return lDataSet;
        }
        

        /// <summary>
        /// Same result rule as DropCategory: true when the returned count is zero or more.
        /// </summary>
        public static bool DropTag(int tagId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.projectDropTag @TagId=" + tagId.ToString();
            int nr = conn.ExecuteNonQuery(request);
            conn.CloseConnection();
            return (nr >= 0);
        }

        /// <summary>
        /// Calls the scalar function dbo.TagGetTranslation, so the translated label is the single
        /// value in the first row and column of the first table.
        /// </summary>
        public static System.Data.DataSet GetTranslatedLabel(string pLng, int tagId)
        {
            // Open the connection
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string req = "SELECT dbo.TagGetTranslation(" + tagId.ToString() + " , " + Utils.txt2sql(pLng) + ")";
            System.Data.DataSet ds = conn.FillDataSet(req);
            // Close the connection
            conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// An empty or null translation is stored as NULL; otherwise it is sent as an N-prefixed
        /// literal. Returns 1 whatever happens in the database.
        /// </summary>
        public static int AddTranslation(string pLng, string pTranslation, int tagId)
        {
            // Open the connection
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string req = "EXEC dbo.tagAddTranslation @TagId=" + tagId.ToString() + ", @Lng=" + Utils.txt2sql(pLng) + ", @Translation="
                + (string.IsNullOrEmpty(pTranslation) ? "NULL" : "N" + Utils.txt2sql(pTranslation));
            conn.ExecuteNonQuery(req);
            conn.CloseConnection();
            return 1;
        }
        /// <summary>
        /// Description counterpart of GetTranslatedLabel, read through dbo.TagGetDescrTranslation.
        /// </summary>
        public static System.Data.DataSet GetTranslatedDescr(string pLng, int tagId)
        {
            // Open the connection
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string req = "SELECT dbo.TagGetDescrTranslation(" + tagId.ToString() + " , " + Utils.txt2sql(pLng) + ")";
            System.Data.DataSet ds = conn.FillDataSet(req);
            // Close the connection
            conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Description counterpart of AddTranslation, with the same NULL rule for empty text.
        /// </summary>
        public static int AddDescrTranslation(string pLng, string pTranslation, int tagId)
        {
            // Open the connection
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string req = "EXEC dbo.tagAddDescrTranslation @TagId=" + tagId.ToString() + ", @Lng=" + Utils.txt2sql(pLng) + ", @Translation="
                + (string.IsNullOrEmpty(pTranslation) ? "NULL" : "N" + Utils.txt2sql(pTranslation));
            conn.ExecuteNonQuery(req);
            conn.CloseConnection();
            return 1;
        }
        public static System.Data.DataSet GetParentFullPath(string pLng, int projectId, int tagId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.categoryGetParentFullPath @ProjectId=" + projectId.ToString() + ", @CategoryId=" + tagId.ToString();
            if (!string.IsNullOrEmpty(pLng))
                request += ", @Lng=" + Utils.txt2sql(pLng);
            System.Data.DataSet lDataSet = conn.FillDataSet(request);
            conn.CloseConnection();
            return lDataSet;
        }

        /// <summary>
        /// Returns every row from dbo.projectGetAllTags; no filter is applied here.
        /// </summary>
        public static System.Data.DataSet GetAll()
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.projectGetAllTags";
            System.Data.DataSet lDataSet = conn.FillDataSet(request);
            conn.CloseConnection();
            return lDataSet;
        }
        /// <summary>
        /// Fills a DataSet from GetTagByCommunityId with both ids as typed parameters. The adapter
        /// uses the connection already opened here.
        /// </summary>
        public static System.Data.DataSet GetTagByCommunityId(int projectId, int communityId)
        {
            System.Data.DataSet dataSet = new System.Data.DataSet();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand dCmd = new System.Data.SqlClient.SqlCommand("GetTagByCommunityId", conn.Connection);  //'returns a Data Set
            dCmd.CommandType = System.Data.CommandType.StoredProcedure;
            dCmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@ProjectId", projectId));
            dCmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CommunityId", communityId));
            System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter();
            adapter.SelectCommand = dCmd;
            try
            {
                adapter.Fill(dataSet);
            }
            catch (Exception)
            {
                // The connection is closed before the exception is rethrown with throw;, which
                // keeps the original stack trace, so the failure still reaches the caller.
                conn.CloseConnection();
                throw;
            }
            conn.CloseConnection();
            return dataSet;
        }

    }
}
