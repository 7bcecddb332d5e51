/*
 * Gives the rest of the program static, stateless access to idea records in a SQL Server database:
 * loading, updating, tagging, categorising, destinations, competencies, voting, likes,
 * notifications, extended properties, organizations and view statistics. Methods create their own
 * SQLConn for each database call, run a stored procedure, scalar function or ad hoc statement, and
 * hand back a DataSet, a parsed scalar or nothing, so no state is kept between calls. Commands are
 * built in one of two ways: values are concatenated into T-SQL text, with strings passed through
 * galrovex.Utils.txt2sql, or a SqlCommand carries typed input, output and return-value parameters
 * that are read after execution. The only required call order is inside AddOrganizations, which
 * may run DeleteOrganizations before saving the new links. Several methods catch execution errors
 * and return a default instead: an empty DataSet, an empty string, 0 or -11.
 */
using log4net;
using log4net.Config;
using galrovex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;

namespace Dal.Idea
{
    public static class DalIdea
    {
        /// <summary>
        /// Runs ideaGetInfo for one idea; the DataSet holds whatever result sets the procedure
        /// returns, and it is empty of rows rather than null when the id matches nothing.
        /// </summary>
        public static DataSet Load(int pIdeaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetInfo @IdeaId=" + pIdeaId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Runs ideaGetAllInfo scoped to a project rather than to a single idea, so the result can
        /// hold many idea rows.
        /// </summary>
        public static DataSet GetAllResources(int projectId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetAllInfo @ProjectId=" + projectId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Asks IdeaGetByRelationalId for the ideas linked to the given parent id; the int is
        /// written straight into the EXEC text as a numeric literal.
        /// </summary>
        public static DataSet GetByParentId(int parentId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.IdeaGetByRelationalId @ParentId=" + parentId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }
        /// <summary>
        /// Rewrites one idea row in a single UPDATE and returns 1 whether or not any row matched
        /// the id, so the return value carries no information about the outcome.
        /// </summary>
        public static int Update(string title, string content, string status, bool highlighted, string illustration, string extId, string extLink, DateTime creationDate, int authorId, int ideaId, bool published, int? parentId=null, int? MediaId=null, DateTime? highlightedfrom = null, DateTime? highlightedto = null, bool isSessionLibre = false, int? parentProjectId = null, string code = null)
        {
            // title must be non-null because its Length is read, and titles over 255 characters
            // keep only their first 255. The N prefix makes T-SQL read title, descr and ext_link
            // as Unicode literals. Highlight dates go out as yyyyMMdd, or SQL NULL when absent;
            // creationDate equal to DateTime.MinValue counts as not supplied and becomes
            // GETDATE(). mdate is set to GETDATE() on every call. parentId, parentProjectId and
            // MediaId are assigned only when non-null, so null keeps the stored value rather than
            // clearing it.
            string sqlQuery = "UPDATE dbo.Idea SET " +
                              " title = N" + galrovex.Utils.txt2sql(title.Substring(0, Math.Min(255, title.Length))) +
                              ", descr = N" + galrovex.Utils.txt2sql(content) +
                              ", status = " + galrovex.Utils.txt2sql(status, true) +
                              ", highlighted = " + (highlighted ? "1" : "0") +
                              ", illustration = " + galrovex.Utils.txt2sql(illustration, true) +
                              ", ext_id = " + galrovex.Utils.txt2sql(extId, true) +
                              ", code = " + galrovex.Utils.txt2sql(code, true) +
                              ", ext_link = N" + galrovex.Utils.txt2sql(extLink) +
                              ", highlighted_from = " + (highlightedfrom.HasValue ? galrovex.Utils.txt2sql(((DateTime)highlightedfrom).ToString("yyyyMMdd")) : "NULL") +
                              ", highlighted_to = " + (highlightedto.HasValue ? galrovex.Utils.txt2sql(((DateTime)highlightedto).ToString("yyyyMMdd")) : "NULL") +
                              ", cdate = " + ((creationDate != DateTime.MinValue) ? galrovex.Utils.txt2sql(creationDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()") +
                              ", mdate = GETDATE()" +
                              ", author_id = " + authorId.ToString() +
                              ", published = " + (published ? "1" : "0") +
                              ", IsSessionLibre = " + (isSessionLibre ? "1" : "0") +
                              (parentId != null ? ", parent_ideaid = " + ((int)parentId).ToString() : "") +
                              (parentProjectId != null ? ", Parent_ProjectId = " + ((int)parentProjectId).ToString() : "") +
                              (MediaId != null ? ", mediaId = " + ((int)MediaId).ToString() : "") +
                              " WHERE idea_id = " + ideaId.ToString();
            // The whole statement is built before any connection opens, so a null title throws
            // without touching the database.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();

            return 1;
        }

        /// <summary>
        /// Stores the title translation for one language; a null or empty value is sent as SQL NULL
        /// instead of an empty N literal, and the method returns 1 in every case that reaches the
        /// end.
        /// </summary>
        public static int AddTranslation(int ideaId, string language, string value)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.IdeaAddTranslation @IdeaId=" + ideaId.ToString() + ", @Lng=" + galrovex.Utils.txt2sql(language) + ", @Translation=" + (string.IsNullOrEmpty(value) ? "NULL" : "N" + galrovex.Utils.txt2sql(value));
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();

            return 1;
        }

        /// <summary>
        /// Same shape as AddTranslation but targets the description through
        /// ideaAddDescrTranslation; null or empty text again becomes SQL NULL.
        /// </summary>
        public static int AddDescriptionTranslation(int ideaId, string language, string value)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaAddDescrTranslation @IdeaId=" + ideaId.ToString() + ", @Lng=" + galrovex.Utils.txt2sql(language) + ", @Translation=" + (string.IsNullOrEmpty(value) ? "NULL" : "N" + galrovex.Utils.txt2sql(value));
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();

            return 1;
        }

        /// <summary>
        /// Calls the scalar function IdeaGetTranslation in a SELECT with no FROM, so the DataSet
        /// holds one table with one row and one unnamed column carrying the translated title or
        /// NULL.
        /// </summary>
        public static DataSet GetTranslatedLabel(string language, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "SELECT dbo.IdeaGetTranslation(" + ideaId.ToString() + " , " + galrovex.Utils.txt2sql(language) + ")";
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Mirror of GetTranslatedLabel for the description, reading the single value returned by
        /// IdeaGetDescrTranslation.
        /// </summary>
        public static DataSet GetTranslatedDescription(string language, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "SELECT dbo.IdeaGetDescrTranslation(" + ideaId.ToString() + " , " + galrovex.Utils.txt2sql(language) + ")";
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Looks an idea up by external id inside a project, further narrowed by a system tag id;
        /// this overload passes the three values to ideaGetByExtId.
        /// </summary>
        public static DataSet LoadByExtId(int pProjectId, string pExtId, int pSystemTagId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetByExtId @ProjectId=" + pProjectId.ToString() + ", @ExtId=" + galrovex.Utils.txt2sql(pExtId) + ", @SystemTagId=" + pSystemTagId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Resolves an idea from its code within a project; the bracketed procedure name is
        /// equivalent to the unbracketed form.
        /// </summary>
        public static DataSet LoadByCode(int projectId, string code)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.[ideaGetInfoByCode] @ProjectId=" + projectId.ToString() + ", @Code=" + galrovex.Utils.txt2sql(code);
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Unlike LoadByExtId, passes no system tag, so the procedure can return every idea in the
        /// project that shares the external id.
        /// </summary>
        public static DataSet GetByExtIdMultiple(int pProjectId, string pExtId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetByExtIdMultiple @ProjectId=" + pProjectId.ToString() + ", @ExtId=" + galrovex.Utils.txt2sql(pExtId);
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Lists the project's ideas tied to one media id through ideaGetByMediaId.
        /// </summary>
        public static DataSet GetByMediaId(int projectId, int mediaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetByMediaId @ProjectId=" + projectId.ToString() + ", @MediaId=" + mediaId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Uses a typed SqlCommand instead of concatenated text; the adapter fills the DataSet on
        /// the connection already opened by SQLConn.
        /// </summary>
        public static DataSet GetAll(int projectId, int? systemTagId)
        {
            DataSet myDataSet = new DataSet();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand SelectCommand = new SqlCommand("GetAllIdea", conn.Connection);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.Add(new SqlParameter("@ProjectId", projectId));

            // @SystemTagId is only added when a value exists, so a null leaves it off the call and
            // the procedure runs with the project filter alone.
            if (systemTagId.HasValue)
                SelectCommand.Parameters.Add(new SqlParameter("@SystemTagId", systemTagId.Value));

            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
            sqlDataAdapter.SelectCommand = SelectCommand;

            sqlDataAdapter.Fill(myDataSet);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Finds ideas whose extended property key equals value, optionally limited to one project
        /// when projectId has a value.
        /// </summary>
        public static DataSet LoadByExtValue(string key, string value, int? projectId = null)
        {
            DataSet myDataSet = new DataSet();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand SelectCommand = new SqlCommand("ideaGetByExtValue", conn.Connection);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.Add(new SqlParameter("@ep_key", key));
            SelectCommand.Parameters.Add(new SqlParameter("@ep_value", value));

            if (projectId.HasValue)
                SelectCommand.Parameters.Add(new SqlParameter("@ProjectId", projectId.Value));

            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
            sqlDataAdapter.SelectCommand = SelectCommand;
            // A failure during Fill is caught, so callers get the DataSet in whatever state it
            // reached, usually with no tables, and cannot tell an error from an empty result.
            try
            {
                sqlDataAdapter.Fill(myDataSet);
            }
            catch (Exception) { }
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Looks up ideas in a project by exact title through projectGetIdeaByTitle; errors during
        /// Fill are caught as in LoadByExtValue, leaving a possibly empty DataSet.
        /// </summary>
        public static DataSet GetByTitle(int projectId, string title)
        {
            DataSet myDataSet = new DataSet();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand SelectCommand = new SqlCommand("projectGetIdeaByTitle", conn.Connection);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            SelectCommand.Parameters.Add(new SqlParameter("@Title", title));

            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
            sqlDataAdapter.SelectCommand = SelectCommand;
            try
            {
                sqlDataAdapter.Fill(myDataSet);
            }
            catch (Exception) { }
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Returns only idea_id values for ideas in the project with the given ext_id that also
        /// carry every listed extended property pair.
        /// </summary>
        public static DataSet LoadByExtId(int pProjectId, string pExtId, List<string> pEPKey, List<string> pEPValue)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "SELECT i.idea_id FROM dbo.AIdea i ";
            string whereClause = string.Empty;
            // Keys and values are matched by position, so the filter is applied only when both
            // lists have the same length; with different lengths no joins are added and only
            // project_id and ext_id filter the rows. Both lists must be non-null.
            if (pEPKey.Count == pEPValue.Count)
            {
                int i = 0;
                // i counts every key, including skipped ones, so the alias number and pEPValue[i]
                // stay aligned. Keys ["a", "", "b"] with values ["1", "x", "2"] produce joins iep0
                // and iep2 with iep0.ep_value = '1' and iep2.ep_value = '2', and "x" is ignored.
                foreach (string key in pEPKey)
                {
                    if (!string.IsNullOrEmpty(key))
                    {
                        string alias = "iep" + i.ToString();
                        // Each pair adds its own INNER JOIN on IdeaExtProp, so an idea is kept
                        // only when it has a matching row for every non-empty key; one missing
                        // pair drops it.
                        sqlQuery += " INNER JOIN IdeaExtProp " + alias + " ON i.idea_id = " + alias + ".idea_id AND " + alias + ".ep_key = " + galrovex.Utils.txt2sql(key);
                        whereClause += " AND " + alias + ".ep_value = " + galrovex.Utils.txt2sql(pEPValue[i]);
                    }
                    i++;
                }
            }
            // The join conditions go into FROM while the value conditions collect in whereClause,
            // which is why whereClause is appended after the base WHERE rather than before it.
            sqlQuery += " WHERE project_id = " + pProjectId.ToString() + " AND ext_id = " + galrovex.Utils.txt2sql(pExtId);
            sqlQuery += whereClause;

            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Same join-building scheme as the list overload of LoadByExtId without the ext_id
        /// condition, so it returns idea_id for every idea in the project matching all non-empty
        /// key/value pairs.
        /// </summary>
        public static DataSet LoadByExtProps(int pProjectId, List<string> pEPKey, List<string> pEPValue)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "SELECT i.idea_id FROM dbo.AIdea i ";
            string whereClause = string.Empty;
            // With unequal list lengths no pair filters are built and every idea_id in the project
            // comes back.
            if (pEPKey.Count == pEPValue.Count)
            {
                int i = 0;
                foreach (string key in pEPKey)
                {
                    if (!string.IsNullOrEmpty(key))
                    {
                        string alias = "iep" + i.ToString();
                        sqlQuery += " INNER JOIN IdeaExtProp " + alias + " ON i.idea_id = " + alias + ".idea_id AND " + alias + ".ep_key = " + galrovex.Utils.txt2sql(key);
                        whereClause += " AND " + alias + ".ep_value = " + galrovex.Utils.txt2sql(pEPValue[i]);
                    }
                    i++;
                }
            }
            sqlQuery += " WHERE project_id = " + pProjectId.ToString();
            sqlQuery += whereClause;

            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Reads full idea columns from Idea for one author in one project, keeping only rows
        /// joined to an IdeaExtProp row whose key and value both match exactly.
        /// </summary>
        public static DataSet LoadByExtProp(int pProjectId, string key, string value, int pmId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "select i.[idea_id] ,i.[project_id],i.[author_id],i.[cdate],i.[title],i.[descr],i.[viewcount],i.[mdate],i.[favcount],i.[vote],i.[status],i.[highlighted],i.[survey_id],i.[votecount],i.[illustration],i.[ext_id],i.[ext_link],i.[Published],i.[Parent_ProjectId],i.[Parent_IdeaId],i.[MediaId] " +
                              "from Idea i INNER JOIN IdeaExtProp ie on i.idea_id = ie.idea_id and ie.ep_key = " + galrovex.Utils.txt2sql(key) + " and ie.ep_value = " + galrovex.Utils.txt2sql(value) +
                              " where author_id = " + pmId.ToString() + " and i.project_id =" + pProjectId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        public static int Create(int pProjectId, int pAuthorId, string pTitle, string pContent)
        {
            int retVal = -1;
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            // Create the command. 
            SqlCommand myAppendCommand = new SqlCommand("projectWriteIdea");
            myAppendCommand.Connection = conn.Connection;

            // Set the command type to StoredProcedure and specify the name of the stored procedure. 
            myAppendCommand.CommandType = CommandType.StoredProcedure;

            // Use the Add method of the SqlParameterCollection to supply the correct parameters. 
            myAppendCommand.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            myAppendCommand.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
            // @IdeaId is an output parameter; its value exists only after ExecuteNonQuery has run,
            // which is why it is read inside the try right after execution.
            SqlParameter myIdeaIdParameter = new SqlParameter("@IdeaId", SqlDbType.Int);
            myIdeaIdParameter.Direction = ParameterDirection.Output;
            myAppendCommand.Parameters.Add(myIdeaIdParameter);


            myAppendCommand.Parameters["@ProjectId"].Value = pProjectId;
            myAppendCommand.Parameters["@AuthorId"].Value = pAuthorId;

            // Either the parse succeeds and the new id is returned, or any exception, including
            // int.Parse failing on a DBNull output (whose ToString is empty), makes the method
            // return -11; the finally block closes the connection on both paths.
            try
            {
                myAppendCommand.ExecuteNonQuery();
                retVal = int.Parse(myAppendCommand.Parameters["@IdeaId"].Value.ToString());
            }
            catch (Exception) { retVal = -11; }
            finally
            {
                conn.CloseConnection();
            }

            return retVal;
        }

        /// <summary>
        /// Older update form that writes fewer columns than the other Update: it leaves mdate,
        /// code, highlight dates, published and media untouched, and returns nothing.
        /// </summary>
        public static void Update(int ideaId, string title, string content, string status, bool highlighted, string illustration, string extId, string extLink, DateTime cDate, int authorId, int? parentProjectId, int? parentIdeaId)
        {

            // Despite its name, whereclause collects optional SET assignments that are spliced in
            // before the WHERE; each is added only when its value is non-null, so null keeps the
            // stored parent link.
            string whereclause = "";

            if (parentProjectId != null)
            {
                whereclause += ", Parent_ProjectId = " + ((int)parentProjectId).ToString();
            }

            if (parentIdeaId != null)
            {
                whereclause += ", Parent_IdeaId = " + ((int)parentIdeaId).ToString();
            }
            // Title is cut to 255 characters and cDate equal to DateTime.MinValue becomes
            // GETDATE(), as in the other Update; a non-null title is required here too.
            string sqlQuery = "UPDATE dbo.Idea SET " +
                              " title = N" + galrovex.Utils.txt2sql(title.Substring(0, Math.Min(255, title.Length))) +
                              ", descr = N" + galrovex.Utils.txt2sql(content) +
                              ", status = " + galrovex.Utils.txt2sql(status, true) +
                              ", highlighted = " + (highlighted ? "1" : "0") +
                              ", illustration = " + galrovex.Utils.txt2sql(illustration, true) +
                              ", ext_id = " + galrovex.Utils.txt2sql(extId, true) +
                              ", ext_link = N" + galrovex.Utils.txt2sql(extLink) +
                              ", cdate = " + ((cDate != DateTime.MinValue) ? galrovex.Utils.txt2sql(cDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()") +
                              ", author_id = " + authorId.ToString() +
                              whereclause + 
                              " WHERE idea_id = " + ideaId.ToString();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Hands the idea and the revising author to ideaRevise; no result is read back.
        /// </summary>
        public static void Revise(int pAuthorId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaRevise @IdeaId=" + ideaId.ToString() + ", @AuthorId=" + pAuthorId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }
        /// <summary>
        /// Marks ideaId as a duplicate of pMasterId, recording pCloserId as the member who closed
        /// it.
        /// </summary>
        public static void CloseAsDuplicate(int pMasterId, int pCloserId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaCloseAsDuplicate @IdeaId=" + ideaId.ToString() + ", @MasterId=" + pMasterId.ToString() + ", @CloserId=" + pCloserId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }
        /// <summary>
        /// Runs ideaDelete and returns 1 whenever execution reaches the end, whatever the procedure
        /// did.
        /// </summary>
        public static int Delete(int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaDelete @IdeaId=" + ideaId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
            return 1;
        }

        /// <summary>
        /// Tags are lower-cased and cut to 120 characters before being sent, so a 150-character tag
        /// stores its first 120 lower-case characters; pTag must be non-null.
        /// </summary>
        public static void AddTag(string pTag, bool pUpdateLucene, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaAddTag @IdeaId=" + ideaId.ToString() + ", @Tag=" + galrovex.Utils.txt2sql(pTag.ToLower().Substring(0, Math.Min(120, pTag.Length)));
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Links an existing tag by id instead of by text, so no lower-casing or truncation is
        /// involved.
        /// </summary>
        public static void AddTag(int pTagId, bool pUpdateLucene, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaAddTagById @IdeaId=" + ideaId.ToString() + ", @TagId=" + pTagId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// pDeleteIfNonUsed is sent as 1 or 0 so the procedure can decide whether to drop the tag
        /// entirely once no idea uses it.
        /// </summary>
        public static void RemoveTag(int pTagId, bool pDeleteIfNonUsed, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaRemoveTag @IdeaId=" + ideaId.ToString() + ", @TagId=" + pTagId.ToString() + ", @DeleteIfNonUsed=" + (pDeleteIfNonUsed ? "1" : "0");
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        public static DataSet GetTags(int pRowCount, int ideaId, string lng)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetTags @IdeaId=" + ideaId.ToString() + ", @RowCount=" + pRowCount.ToString();

            if (!string.IsNullOrWhiteSpace(lng))
            {
                sqlQuery += ", @lng=" + galrovex.Utils.txt2sql(lng.ToString());
            }

            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }
        public static DataSet GetTranslatedTags(int ideaId, string lng, int pRowCount, bool isSystem, bool isCategory)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetTranslatedTags @IdeaId=" + ideaId.ToString() + ", @RowCount=" + pRowCount.ToString()
                              + ", @IsSystem=" + (isSystem? "1": "0")
                              + ", @IsCategory=" + (isCategory? "1": "0");
            if (lng != null)
            {
                sqlQuery += ", @Lng=" + galrovex.Utils.txt2sql(lng);
            }
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }
        public static DataSet GetSystemTags(int pRowCount, int ideaId, string lng = null)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetSystemTags @IdeaId=" + ideaId.ToString() + ", @RowCount=" + pRowCount.ToString();
            if (lng != null)
            {
                sqlQuery += ", @Lng=" + galrovex.Utils.txt2sql(lng);
            }
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Returns the destination lists the idea is attached to, as reported by
        /// ideaGetDestination.
        /// </summary>
        public static DataSet GetDestination(int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetDestination @IdeaId=" + ideaId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        public static DataSet GetCategories(int ideaId, string lng = "")
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetCategories @IdeaId=" + ideaId.ToString();

            if (!string.IsNullOrEmpty(lng))
                sqlQuery += ", @Lng=" + galrovex.Utils.txt2sql(lng);

            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        public static int GetDefaultCategory(int ideaId)
        {
            int category = 0;
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myAppendCommand = new SqlCommand("ideaGetDefaultCategory", conn.Connection)
            {
                CommandType = CommandType.StoredProcedure,
                Parameters =
                {
                    new SqlParameter("@IdeaId", SqlDbType.Int),
                }
            };

            SqlParameter myListIdParameter = new SqlParameter("@Category", SqlDbType.Int) { Direction = ParameterDirection.Output };
            myAppendCommand.Parameters.Add(myListIdParameter);

            myAppendCommand.Parameters["@IdeaId"].Value = ideaId;

            myAppendCommand.ExecuteNonQuery();
            SqlParameter catParam = myAppendCommand.Parameters["@Category"];
            // SqlValue of a SQL NULL output prints as "Null", which int.TryParse rejects and sets
            // category to 0, so a missing category returns 0 rather than throwing; errors from
            // ExecuteNonQuery itself are not caught here.
            if (catParam != null)
                int.TryParse(catParam.SqlValue.ToString(), out category);
            conn.CloseConnection();

            return category;
        }

        public static int GetDefaultCompetencies(int ideaId)
        {
            int ideaListCompId = 0;
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            // Create the command. 
            SqlCommand myAppendCommand = new SqlCommand("ideaGetDefaultCompetencies", conn.Connection);

            // Set the command type to StoredProcedure and specify the name of the stored procedure. 
            myAppendCommand.CommandType = CommandType.StoredProcedure;

            myAppendCommand.Parameters.Add(new SqlParameter("@IdeaId", SqlDbType.Int));
            SqlParameter myIdeaListCompIdParameter = new SqlParameter("@IdeaListCompetenciesId", SqlDbType.Int);
            myIdeaListCompIdParameter.Direction = ParameterDirection.Output;
            myAppendCommand.Parameters.Add(myIdeaListCompIdParameter);


            myAppendCommand.Parameters["@IdeaId"].Value = ideaId;

            try
            {
                myAppendCommand.ExecuteNonQuery();
                ideaListCompId = int.Parse(myAppendCommand.Parameters["@IdeaListCompetenciesId"].Value.ToString());
            }
            catch (Exception) { }

            conn.CloseConnection();

            return ideaListCompId;
        }
        /// <summary>
        /// Attaches a competencies list to the idea through ideaAddCompetencies.
        /// </summary>
        public static void AddCompetencies(int pCompetenciesId, int ideaId)
        {

            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaAddCompetencies @IdeaId=" + ideaId.ToString() + ", @CompetenciesId=" + pCompetenciesId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Detaches a competencies list from the idea; the reverse of AddCompetencies.
        /// </summary>
        public static void RemoveCompetencies(int pCompetenciesId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaRemoveCompetencies @IdeaId=" + ideaId.ToString() + ", @CompetenciesId=" + pCompetenciesId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Links the idea to a destination list; RemoveDestination undoes it with the same pair of
        /// ids.
        /// </summary>
        public static void AddDestination(int pListId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaAddDestination @IdeaId=" + ideaId.ToString() + ", @ListId=" + pListId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Unlinks the idea from the given destination list via ideaRemoveDestination.
        /// </summary>
        public static void RemoveDestination(int pListId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaRemoveDestination @IdeaId=" + ideaId.ToString() + ", @ListId=" + pListId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Assigns a category to the idea; only the category and idea ids are sent to
        /// ideaAddCategory.
        /// </summary>
        public static void AddCategory(int pCategoryId, bool pUpdateLucene, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaAddCategory @IdeaId=" + ideaId.ToString() + ", @CategoryId=" + pCategoryId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Removes one category assignment from the idea.
        /// </summary>
        public static void RemoveCategory(int pCategoryId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaRemoveCategory @IdeaId=" + ideaId.ToString() + ", @CategoryId=" + pCategoryId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Returns the change history rows that ideaGetHistory produces for the idea.
        /// </summary>
        public static DataSet GetHistory(int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetHistory @IdeaId=" + ideaId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Returns the ideas that ideaGetSlaveDup reports for this idea, the counterpart of
        /// CloseAsDuplicate.
        /// </summary>
        public static DataSet GetSlaveDup(int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetSlaveDup @IdeaId=" + ideaId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Records a view by member pPmId and returns the procedure's integer return value.
        /// </summary>
        public static int IncrementViewCount(int pPmId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myAppendCommand = new SqlCommand("ideaIncrementViewCount", conn.Connection) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@IdeaId", SqlDbType.Int), new SqlParameter("@PmId", SqlDbType.Int) } };
            // A ReturnValue parameter captures the procedure's RETURN code; ADO.NET fills it when
            // ExecuteNonQuery finishes, so reading it after CloseConnection still works.
            SqlParameter myReturnValueParameter = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            myAppendCommand.Parameters.Add(myReturnValueParameter);

            myAppendCommand.Parameters["@IdeaId"].Value = ideaId;
            myAppendCommand.Parameters["@PmId"].Value = pPmId;

            myAppendCommand.ExecuteNonQuery();

            conn.CloseConnection();

            return int.Parse(myAppendCommand.Parameters["@Return_Value"].Value.ToString());
        }

        public static DataSet GetComments(string pSortOrder, int pRowCount, int ideaId)
        {
            using (SQLConn conn = new SQLConn())
            {
                string sqlQuery = "EXEC dbo.ideaGetComments @IdeaId=" + ideaId.ToString() + ", @SortOrder=" + galrovex.Utils.txt2sql(pSortOrder.ToUpper()) + ", @RowCount=" + pRowCount.ToString();
                return conn.FillDataSet(sqlQuery);
            }
        }

        public static DataSet GetRelatedIdeas(int pPMId, string pLng, bool pAllowNullLng, int pSysTagId, int pExcludeSysTagId, int pRowCount, int ideaId)
        {
            using (SQLConn conn = new SQLConn())
            {
                string sqlQuery = "EXEC dbo.ideaGetRelatedIdeas " +
                                  " @IdeaId=" + ideaId.ToString() +
                                  ", @PMId=" + pPMId.ToString() +
                                  ", @Lng=" + galrovex.Utils.txt2sql(pLng, true) +
                                  ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                                  (pSysTagId > 0 ? ", @SysTagId=" + pSysTagId.ToString() : "") +
                                  (pExcludeSysTagId > 0 ? ", @ExcludeSysTagId=" + pExcludeSysTagId.ToString() : "") +
                                  ", @RowCount=" + pRowCount.ToString();
                return conn.FillDataSet(sqlQuery);
            }
        }

        /// <summary>
        /// True only when ideaIsMarked returns exactly 1; any other return code, including 0 or 2,
        /// gives false.
        /// </summary>
        public static bool IsMarked(int pProjectMemberId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myAppendCommand = new SqlCommand("ideaIsMarked", conn.Connection) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@IdeaId", SqlDbType.Int), new SqlParameter("@PmId", SqlDbType.Int) } };
            SqlParameter myReturnValueParameter = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            myAppendCommand.Parameters.Add(myReturnValueParameter);

            myAppendCommand.Parameters["@IdeaId"].Value = ideaId;
            myAppendCommand.Parameters["@PmId"].Value = pProjectMemberId;

            myAppendCommand.ExecuteNonQuery();

            conn.CloseConnection();

            return (int.Parse(myAppendCommand.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        public static bool IsNotificationOn(int pProjectMemberId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myAppendCommand = new SqlCommand("objIsNotificationOn", conn.Connection) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@ObjType", SqlDbType.VarChar, 10), new SqlParameter("@ObjId", SqlDbType.Int), new SqlParameter("@PmId", SqlDbType.Int) } };
            SqlParameter myReturnValueParameter = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            myAppendCommand.Parameters.Add(myReturnValueParameter);

            myAppendCommand.Parameters["@ObjType"].Value = "i";
            myAppendCommand.Parameters["@ObjId"].Value = ideaId;
            myAppendCommand.Parameters["@PmId"].Value = pProjectMemberId;

            myAppendCommand.ExecuteNonQuery();

            conn.CloseConnection();

            return (int.Parse(myAppendCommand.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        public static bool Mark(int pProjectMemberId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myAppendCommand = new SqlCommand("ideaMarkMe", conn.Connection) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@IdeaId", SqlDbType.Int), new SqlParameter("@PmId", SqlDbType.Int) } };
            SqlParameter myFavCountParameter = new SqlParameter("@FavCount", SqlDbType.Int) { Direction = ParameterDirection.Output };
            myAppendCommand.Parameters.Add(myFavCountParameter);
            SqlParameter myReturnValueParameter = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            myAppendCommand.Parameters.Add(myReturnValueParameter);

            myAppendCommand.Parameters["@IdeaId"].Value = ideaId;
            myAppendCommand.Parameters["@PmId"].Value = pProjectMemberId;

            myAppendCommand.ExecuteNonQuery();

            conn.CloseConnection();

            return (int.Parse(myAppendCommand.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        /// <summary>
        /// Asks ideaCanVote whether the member may vote; a return code of 1 means yes, anything
        /// else no.
        /// </summary>
        public static bool MemberCanVote(int pProjectMemberId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myAppendCommand = new SqlCommand("ideaCanVote", conn.Connection) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@IdeaId", SqlDbType.Int), new SqlParameter("@PmId", SqlDbType.Int) } };
            SqlParameter myReturnValueParameter = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            myAppendCommand.Parameters.Add(myReturnValueParameter);

            myAppendCommand.Parameters["@IdeaId"].Value = ideaId;
            myAppendCommand.Parameters["@PmId"].Value = pProjectMemberId;

            myAppendCommand.ExecuteNonQuery();

            conn.CloseConnection();

            return (int.Parse(myAppendCommand.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        /// <summary>
        /// Returns the raw return code of ideaGetVote as the member's current vote, without mapping
        /// it to a bool.
        /// </summary>
        public static int GetMemberVote(int pProjectMemberId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myAppendCommand = new SqlCommand("ideaGetVote", conn.Connection) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@IdeaId", SqlDbType.Int), new SqlParameter("@PmId", SqlDbType.Int) } };
            SqlParameter myReturnValueParameter = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            myAppendCommand.Parameters.Add(myReturnValueParameter);

            myAppendCommand.Parameters["@IdeaId"].Value = ideaId;
            myAppendCommand.Parameters["@PmId"].Value = pProjectMemberId;

            myAppendCommand.ExecuteNonQuery();

            conn.CloseConnection();

            return int.Parse(myAppendCommand.Parameters["@Return_Value"].Value.ToString());
        }

        /// <summary>
        /// The command is built without a connection and passed to SQLConn's ExecuteNonQuery
        /// overload, with the connection disposed by the using block.
        /// </summary>
        public static int AddVote(int pProjectMemberId, int pVote, int ideaId)
        {
            using (SQLConn conn = new SQLConn())
            {
                SqlCommand myAppendCommand = new SqlCommand("ideaAddVote") { CommandType = CommandType.StoredProcedure };

                myAppendCommand.Parameters.Add(new SqlParameter("@IdeaId", SqlDbType.Int));
                myAppendCommand.Parameters.Add(new SqlParameter("@PmId", SqlDbType.Int));
                // @Vote is declared SmallInt, so pVote must fit in -32768 to 32767.
                myAppendCommand.Parameters.Add(new SqlParameter("@Vote", SqlDbType.SmallInt));
                SqlParameter myVoteScoreParameter = new SqlParameter("@VoteScore", SqlDbType.Int) { Direction = ParameterDirection.Output };
                myAppendCommand.Parameters.Add(myVoteScoreParameter);

                myAppendCommand.Parameters["@IdeaId"].Value = ideaId;
                myAppendCommand.Parameters["@PmId"].Value = pProjectMemberId;
                myAppendCommand.Parameters["@Vote"].Value = pVote;

                conn.ExecuteNonQuery(myAppendCommand);

                // Returns the idea's new score from the @VoteScore output; a DBNull output makes
                // int.Parse throw.
                return int.Parse(myAppendCommand.Parameters["@VoteScore"].Value.ToString());
            }
        }

        /// <summary>
        /// Returns up to pRowCount documents attached to the idea; the using block disposes the
        /// connection even though no explicit open or close is made here.
        /// </summary>
        public static DataSet GetDocuments(int pRowCount, int ideaId)
        {
            using (SQLConn conn = new SQLConn())
            {
                string sqlQuery = "EXEC dbo.ideaGetDocuments @IdeaId=" + ideaId.ToString() + ", @RowCount=" + pRowCount.ToString();
                return conn.FillDataSet(sqlQuery);
            }
        }

        /// <summary>
        /// Lists the members who took part in the idea, as returned by ideaGetParticipants.
        /// </summary>
        public static DataSet GetParticipants(int ideaId)
        {
            using (SQLConn conn = new SQLConn())
            {
                string sqlQuery = "EXEC dbo.ideaGetParticipants @IdeaId=" + ideaId.ToString();
                return conn.FillDataSet(sqlQuery);
            }
        }

        public static bool Notify(int pProjectMemberId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myAppendCommand = new SqlCommand("objNotifyMe", conn.Connection) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@ObjType", SqlDbType.VarChar, 10), new SqlParameter("@ObjId", SqlDbType.Int), new SqlParameter("@PmId", SqlDbType.Int) } };
            SqlParameter myReturnValueParameter = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            myAppendCommand.Parameters.Add(myReturnValueParameter);

            myAppendCommand.Parameters["@ObjType"].Value = "i";
            myAppendCommand.Parameters["@ObjId"].Value = ideaId;
            myAppendCommand.Parameters["@PmId"].Value = pProjectMemberId;

            myAppendCommand.ExecuteNonQuery();

            conn.CloseConnection();

            return (int.Parse(myAppendCommand.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        public static string GetExtProp(string pKey, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myAppendCommand = new SqlCommand("ideaGetExtProp", conn.Connection) { CommandType = CommandType.StoredProcedure };
            myAppendCommand.Parameters.Add(new SqlParameter("@IdeaId", SqlDbType.Int));
            myAppendCommand.Parameters.Add(new SqlParameter("@EPKey", SqlDbType.VarChar, 50));
            SqlParameter myEPValueParameter = new SqlParameter("@EPValue", SqlDbType.NVarChar, -1) { Direction = ParameterDirection.Output };
            myAppendCommand.Parameters.Add(myEPValueParameter);

            myAppendCommand.Parameters["@IdeaId"].Value = ideaId;
            myAppendCommand.Parameters["@EPKey"].Value = pKey;

            // Both a failed call and a NULL output give "", since DBNull.ToString() is empty, so
            // callers cannot distinguish a missing key from an empty value.
            string retVal = "";

            try
            {
                myAppendCommand.ExecuteNonQuery();
                retVal = myAppendCommand.Parameters["@EPValue"].Value.ToString();
            }
            catch (Exception) { }

            conn.CloseConnection();

            return retVal;
        }

        /// <summary>
        /// Returns every extended property row stored for the idea.
        /// </summary>
        public static DataSet GetExtProps(int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetExtProps @IdeaId=" + ideaId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        public static void SetExtProp(string pKey, string pValue, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myAppendCommand = new SqlCommand("ideaSetExtProp", conn.Connection) { CommandType = CommandType.StoredProcedure };
            myAppendCommand.Parameters.Add(new SqlParameter("@IdeaId", SqlDbType.Int));
            myAppendCommand.Parameters.Add(new SqlParameter("@EPKey", SqlDbType.VarChar, 50));
            // With pValue null, pValue?.Length < 256 is a lifted comparison that evaluates to
            // false, so a null value takes the long-value branch. A 255-character value uses
            // @EPValue and a 256-character value uses @EP_LongValue.
            if (pValue?.Length < 256)
                myAppendCommand.Parameters.Add(new SqlParameter("@EPValue", SqlDbType.NVarChar, 255));
            else
                myAppendCommand.Parameters.Add(new SqlParameter("@EP_LongValue", SqlDbType.NVarChar, -1));

            myAppendCommand.Parameters["@IdeaId"].Value = ideaId;
            myAppendCommand.Parameters["@EPKey"].Value = pKey;
            if (pValue?.Length < 256)
                myAppendCommand.Parameters["@EPValue"].Value = pValue;
            else
                myAppendCommand.Parameters["@EP_LongValue"].Value = pValue;

            // Execution errors are caught and dropped, so the method returns normally whether or
            // not the property was saved.
            try
            {
                myAppendCommand.ExecuteNonQuery();
            }
            catch (Exception) { }

            conn.CloseConnection();
        }

        /// <summary>
        /// Removes the extended property named pKey from the idea via ideaDropExtProp.
        /// </summary>
        public static void DropExtProp(string pKey, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaDropExtProp @IdeaId=" + ideaId.ToString() + ", @EPKey=" + galrovex.Utils.txt2sql(pKey);
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Returns the idea's special issue content as seen by member pPMId.
        /// </summary>
        public static DataSet GetSpecialIssueContent(int pPMId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetSpecialIssueContent @IdeaId=" + ideaId.ToString() + ", @PMId=" + pPMId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        public static void AddToSpecialIssue(int pSpecialIssueId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.objAddToSpecialIssue @ObjType='I', @ObjId=" + ideaId.ToString() + ", @SpecialIssueId=" + pSpecialIssueId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Reverse of AddToSpecialIssue using the same 'I' object type.
        /// </summary>
        public static void RemoveFromSpecialIssue(int pSpecialIssueId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.objRemoveFromSpecialIssue @ObjType='I', @ObjId=" + ideaId.ToString() + ", @SpecialIssueId=" + pSpecialIssueId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Returns all vote rows recorded for the idea.
        /// </summary>
        public static DataSet GetVotes(int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetVotes @IdeaId=" + ideaId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Member-scoped event list for the idea from pmemberGetIdeaEvents; pUpcomingOnly is sent
        /// as 1 or 0.
        /// </summary>
        public static DataSet GetLinkedEvents(int pPMId, bool pUpcomingOnly, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.pmemberGetIdeaEvents " +
                              " @PMId=" + pPMId.ToString() +
                              " , @IdeaId=" + ideaId.ToString() +
                              " , @UpcomingOnly=" + (pUpcomingOnly ? "1" : "0");
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();
            return myDataSet;
        }

        /// <summary>
        /// Event list for the idea alone through ideaGetLinkedEvent, with no member involved;
        /// upcomingOnly defaults to false and is always sent explicitly.
        /// </summary>
        public static DataSet GetEvents(int ideaId, bool upcomingOnly = false)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetLinkedEvent @IdeaId=" + ideaId.ToString();
            sqlQuery += ", @UpcomingOnly=" + (upcomingOnly ? "1" : "0");
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();
            return myDataSet;
        }

        /// <summary>
        /// Like GetEvents but restricted to one place through ideaGetSessionsByPlace.
        /// </summary>
        public static DataSet GetSessionsByPlace(int ideaId, int placeId, bool upcomingOnly = false)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetSessionsByPlace @IdeaId=" + ideaId.ToString() + ", @PlaceId=" + placeId.ToString();
            sqlQuery += ", @UpcomingOnly=" + (upcomingOnly ? "1" : "0");
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        public static int GetDocumentCount(int ideaId)
        {
            int docCount = 0;
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            // Create the command. 
            SqlCommand myAppendCommand = new SqlCommand("ideaGetDocumentCount", conn.Connection);

            // Set the command type to StoredProcedure and specify the name of the stored procedure. 
            myAppendCommand.CommandType = CommandType.StoredProcedure;

            myAppendCommand.Parameters.Add(new SqlParameter("@IdeaId", SqlDbType.Int));
            SqlParameter myDocCountParameter = new SqlParameter("@DocCount", SqlDbType.Int);
            myDocCountParameter.Direction = ParameterDirection.Output;
            myAppendCommand.Parameters.Add(myDocCountParameter);

            myAppendCommand.Parameters["@IdeaId"].Value = ideaId;

            try
            {
                myAppendCommand.ExecuteNonQuery();
                docCount = int.Parse(myAppendCommand.Parameters["@DocCount"].Value.ToString());
            }
            catch (Exception) { }

            conn.CloseConnection();

            return docCount;
        }

        /// <summary>
        /// Returns rows of idea id and destination list ext_id for the project, leaving out the
        /// excluded destination described below.
        /// </summary>
        public static DataSet GetIdeaIdFromAIdea(int projectId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // COALESCE turns the NULL ext_id of an idea with no destination list into a
            // placeholder, so the inequality keeps it. Only ideas whose destination list has
            // ext_id 'JALTAREL_TRASH' are left out. An idea with several destinations comes back once
            // per destination row.
            string sqlQuery = "SELECT i.idea_id, l.ext_id FROM dbo.AIdea i LEFT JOIN IdeaDestination id on id.idea_id = i.idea_id LEFT JOIN List l on l.list_id = id.list_id WHERE i.project_id = " + projectId.ToString() + " and COALESCE(l.ext_id,'toto') <> 'JALTAREL_TRASH'";
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        public static DataSet GetAllByCategoryId(int categoryId, int projectMemberId, string lng = null)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.pmemberGetIdeasFromCat " +
                              " @PMId=" + projectMemberId.ToString() + ", @CategoryId=" + categoryId.ToString();
            if (!string.IsNullOrEmpty(lng))
            {
                sqlQuery += ", @lng=" + galrovex.Utils.txt2sql(lng.ToString());
            }
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();
            return myDataSet;
        }
        /// <summary>
        /// pSortOrder is upper-cased before sending and must be non-null; returns up to pRowCount
        /// parent comments.
        /// </summary>
        public static DataSet GetParentComments(string pSortOrder, int pRowCount, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetParentComments @IdeaId=" + ideaId.ToString() + ", @SortOrder=" + galrovex.Utils.txt2sql(pSortOrder.ToUpper()) + ", @RowCount=" + pRowCount.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();

            return myDataSet;
        }

        /// <summary>
        /// Records a like by pMemberID on the idea; DeleteLike takes the same pair of ids to remove
        /// it.
        /// </summary>
        public static void AddLike(int pMemberID, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.IdeaAddLike @IdeaId=" + ideaId.ToString() + ", @PMemberId=" + pMemberID.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Removes the member's like from the idea through IdeaDeleteLike.
        /// </summary>
        public static void DeleteLike(int pMemberID, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.IdeaDeleteLike @IdeaId=" + ideaId.ToString() + ", @PMemberId=" + pMemberID.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        /// <summary>
        /// Returns the DataSet from PMemberGetIdeaLike rather than a bool, so callers inspect its
        /// rows to learn whether the member liked the idea.
        /// </summary>
        public static DataSet IsLiked(int memberId, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.PMemberGetIdeaLike @IdeaId=" + ideaId.ToString() + ", @MemberId=" + memberId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();
            return myDataSet;
        }

        /// <summary>
        /// Returns the like rows for the idea inside a using block.
        /// </summary>
        public static DataSet GetLikes(int ideaId)
        {
            using (SQLConn conn = new SQLConn())
            {
                string sqlQuery = "EXEC dbo.IdeaGetLikes @IdeaId=" + ideaId.ToString();
                return conn.FillDataSet(sqlQuery);
            }
        }

        /// <summary>
        /// InvariantCulture keeps the decimal point as '.', so a coefficient of 0.5 is written as
        /// 0.5; under a culture using ',' it would become 0,5 and split into an extra argument in
        /// the EXEC.
        /// </summary>
        public static DataSet GetCountLikes(int ideaId, double coefficient)
        {
            using (SQLConn conn = new SQLConn())
            {
                string sqlQuery = string.Format(CultureInfo.InvariantCulture, "EXEC dbo.IdeaCountLikes @IdeaId={0}, @Coefficient = {1}", ideaId, coefficient);
                return conn.FillDataSet(sqlQuery);
            }
        }

        /// <summary>
        /// Same inputs as GetRelatedIdeas minus the system tag filters, sent to
        /// giftGetRelatedIdeas.
        /// </summary>
        public static DataSet GetRelatedIdeasForGift(int pPMId, string pLng, bool pAllowNullLng, int pRowCount, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.giftGetRelatedIdeas " +
                              " @IdeaId=" + ideaId.ToString() +
                              ", @PMId=" + pPMId.ToString() +
                              ", @Lng=" + galrovex.Utils.txt2sql(pLng, true) +
                              ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                              ", @RowCount=" + pRowCount.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();
            return myDataSet;
        }

        /// <summary>
        /// Returns the values found for extended property key across the project for member pmId.
        /// </summary>
        public static DataSet GetDynamicExtPropValues(string key, int projectId, int pmId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC [dbo].[IdeaGetDynamicExtPropValue] "
                              + " @PmId=" + pmId.ToString() +
                              ", @ProjectId=" + projectId.ToString() +
                              ", @Key=" + galrovex.Utils.txt2sql(key);
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();
            return myDataSet;
        }

        /// <summary>
        /// Sets or clears a highlight flag through addHighlightToSpecialIssue; a null ObjType is
        /// sent as DBNull.
        /// </summary>
        public static void AddHighlightSpecialIssue(int ObjID, string ObjType, bool IsHighlighted, int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand myAppendCommand = new SqlCommand("dbo.addHighlightToSpecialIssue", conn.Connection) { CommandType = CommandType.StoredProcedure };
            myAppendCommand.Parameters.Add(new SqlParameter("@SpecialIssueID", SqlDbType.Int) { Value = ideaId });
            myAppendCommand.Parameters.Add(new SqlParameter("@ObjType", (object)ObjType ?? DBNull.Value));
            myAppendCommand.Parameters.Add(new SqlParameter("@ObjId", SqlDbType.Int) { Value = ObjID });
            myAppendCommand.Parameters.Add(new SqlParameter("@IsHighlighted", SqlDbType.Bit) { Value = IsHighlighted });
            myAppendCommand.ExecuteNonQuery();
            conn.CloseConnection();
        }

        /// <summary>
        /// Returns ideas visible to the member that have an extended property named extPropKey.
        /// </summary>
        public static DataSet GetByExtProp(string extPropKey, int pmemberId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetByExtProp" +
                              " @EPKey=" + galrovex.Utils.txt2sql(extPropKey) +
                              ", @PMemberId=" + pmemberId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();
            return myDataSet;
        }

        // GET
        public static DataSet GetOrganizations(int ideaId, string lng)
        {
            // Returns the idea's organizations in language lng via IdeaOrganizationGet.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand SelectCommand = new SqlCommand("IdeaOrganizationGet", conn.Connection);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.Add(new SqlParameter("@IdeaId", ideaId));
            SelectCommand.Parameters.Add(new SqlParameter("@lng", lng));

            DataSet myDataSet = new DataSet();
            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
            sqlDataAdapter.SelectCommand = SelectCommand;
            sqlDataAdapter.Fill(myDataSet);
            conn.CloseConnection();

            return myDataSet;
        }

        // ADD
        public static void AddOrganizations(List<int> organizationsId, int ideaId, bool deleteOrganizations)
        {
            // When deleteOrganizations is true the current links are removed first, and new ones
            // are saved only if DeleteOrganizations reports success; when false, the new ids are
            // added on top of the existing links.
            bool deleteSuccess = true;
            if (deleteOrganizations)
                deleteSuccess = DeleteOrganizations(ideaId);

            if (deleteSuccess)
            {
                // Each organization id gets its own connection and IdeaOrganizationSave call, so
                // an empty list saves nothing and a repeated id is sent twice.
                foreach (int organizationId in organizationsId)
                {
                    SQLConn conn = new SQLConn();
                    conn.OpenConnection();
                    SqlCommand SelectCommand = new SqlCommand("IdeaOrganizationSave", conn.Connection);
                    SelectCommand.CommandType = CommandType.StoredProcedure;
                    SelectCommand.Parameters.Add(new SqlParameter("@IdeaId", ideaId));
                    SelectCommand.Parameters.Add(new SqlParameter("@OrganizationId", organizationId));
                    SelectCommand.ExecuteScalar();
                    conn.CloseConnection();
                }
            }
        }

        // DELETE
        public static bool DeleteOrganizations(int ideaId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand SelectCommand = new SqlCommand("IdeaOrganizationDelete", conn.Connection);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.Add(new SqlParameter("@IdeaId", ideaId));
            // ExecuteNonQuery returns the affected row count, or -1 when the server reports no
            // count (for example under SET NOCOUNT ON); -1 makes this return false, and
            // AddOrganizations then saves nothing.
            int result = SelectCommand.ExecuteNonQuery();
            conn.CloseConnection();
            return result >= 0;
        }

        /// <summary>
        /// Returns the ideas linked to one theme via ideaGetByTheme.
        /// </summary>
        public static DataSet GetAllByThemeId(int themeId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.ideaGetByTheme @ThemeId=" + themeId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();
            return myDataSet;
        }

        /// <summary>
        /// Turns the first result table into a dictionary keyed by column 0 with column 1 as value;
        /// rows (1, 40) and (2, 55) become {1: 40, 2: 55}.
        /// </summary>
        public static Dictionary<int, int> IdeaCountViewByMonth(int ideaId, int projectId)
        {
            System.Data.DataSet myDataSet = new DataSet();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand SelectCommand = new SqlCommand("IdeaCountViewByMonth", conn.Connection);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.Add(new SqlParameter("@IdeaId", ideaId));
            SelectCommand.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            
            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
            sqlDataAdapter.SelectCommand = SelectCommand;
            sqlDataAdapter.Fill(myDataSet);
            conn.CloseConnection();
            
            // Throws if no table comes back, if a key repeats or if either cell is NULL or not an
            // int, since Field<int> cannot read DBNull; an empty table gives an empty dictionary.
            return myDataSet.Tables[0].AsEnumerable().ToDictionary(dataRow => dataRow.Field<int>(0), dataRow => dataRow.Field<int>(1));
        }

        /// <summary>
        /// Same shape as IdeaCountViewByMonth over IdeaCountVisitorByMonth, with the same failure
        /// cases for missing tables, repeated keys and NULL cells.
        /// </summary>
        public static Dictionary<int, int> IdeaCountVisitorByMonth(int ideaId, int projectId)
        {
            System.Data.DataSet myDataSet = new DataSet();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand SelectCommand = new SqlCommand("IdeaCountVisitorByMonth", conn.Connection);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.Add(new SqlParameter("@IdeaId", ideaId));
            SelectCommand.Parameters.Add(new SqlParameter("@ProjectId", projectId));

            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
            sqlDataAdapter.SelectCommand = SelectCommand;
            sqlDataAdapter.Fill(myDataSet);
            conn.CloseConnection();

            return myDataSet.Tables[0].AsEnumerable().ToDictionary(dataRow => dataRow.Field<int>(0), dataRow => dataRow.Field<int>(1));
        }

        /// <summary>
        /// Calls the scalar function IdeaVisitorsCount with parameters instead of concatenated
        /// values.
        /// </summary>
        public static int IdeaCountVisitor(int ideaId, int projectId)
        {
            System.Data.DataSet myDataSet = new DataSet();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            object result = new SqlCommand("SELECT dbo.IdeaVisitorsCount(@IdeaId,@ProjectId)", conn.Connection)
            {
                Parameters =
                {
                    new SqlParameter("@IdeaId", ideaId),
                    new SqlParameter("@ProjectId", projectId)
                }
            }.ExecuteScalar();
            conn.CloseConnection();

            // ExecuteScalar gives null when no row comes back and DBNull for a SQL NULL; DBNull
            // prints as "", so TryParse fails and resultTest is 0. Both cases return 0, and a
            // value of 17 returns 17.
            if (result != null)
            {
                int resultTest;
                int.TryParse(result.ToString(), out resultTest);
                return resultTest;
            }

            return 0;
        }

        public static string GetExtendedPropertieValueTranslated(int ideaId, int projectId, string key, string culture)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand myAppendCommand = new SqlCommand("IdeaGetExtPropValue", conn.Connection) { CommandType = CommandType.StoredProcedure };
            myAppendCommand.Parameters.Add(new SqlParameter("@IdeaId", SqlDbType.Int));
            myAppendCommand.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            myAppendCommand.Parameters.Add(new SqlParameter("@key", SqlDbType.VarChar, 50));
            myAppendCommand.Parameters.Add(new SqlParameter("@lng", SqlDbType.NVarChar, 10));
            SqlParameter myTranslatedValueParameter = new SqlParameter("@TranslatedValue", SqlDbType.NVarChar, -1) { Direction = ParameterDirection.Output };
            myAppendCommand.Parameters.Add(myTranslatedValueParameter);


            myAppendCommand.Parameters["@IdeaId"].Value = ideaId;
            myAppendCommand.Parameters["@ProjectId"].Value = projectId;
            myAppendCommand.Parameters["@key"].Value = key;
            myAppendCommand.Parameters["@lng"].Value = culture;
            // Stays "" when execution throws or the output is NULL, since DBNull.ToString() is
            // empty.
            string retVal = "";
            try
            {
                myAppendCommand.ExecuteNonQuery();
                retVal = myAppendCommand.Parameters["@TranslatedValue"].Value.ToString();
            }
            catch (Exception) { }


            conn.CloseConnection();

            return retVal;
        }

        /// <summary>
        /// Runs IdeaListForPMember for the member and reads nothing back.
        /// </summary>
        public static void SetCacheResourcesProjectMember(int projectMemberId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.IdeaListForPMember @PMemberId=" + projectMemberId.ToString();
            conn.ExecuteNonQuery(sqlQuery);
            conn.CloseConnection();
        }

        public static DataSet GetFormatFromResource(int resourceId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sqlQuery = "EXEC dbo.GetFormatFromResource @IdeaId=" + resourceId.ToString();
            DataSet myDataSet = conn.FillDataSet(sqlQuery);
            conn.CloseConnection();
            return myDataSet;
        }

        public static string GetLastViewedIdeaByMember(int ProjectId, int MemberId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand SelectCommand = new SqlCommand("GetLastViewedIdeaByMember", conn.Connection);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            SelectCommand.Parameters.Add(new SqlParameter("@MemberId", SqlDbType.Int));
            SqlParameter ResourceIdParameter = new SqlParameter("@IdeaId", SqlDbType.Int);
            ResourceIdParameter.Direction = ParameterDirection.Output;
            SelectCommand.Parameters.Add(ResourceIdParameter);
            
            SelectCommand.Parameters["@ProjectId"].Value = ProjectId;
            SelectCommand.Parameters["@MemberId"].Value = MemberId;

            // An exception or a NULL output both leave "", so callers must check for an empty
            // string before parsing.
            string retVal = "";
            try
            {
                SelectCommand.ExecuteNonQuery();
                retVal = SelectCommand.Parameters["@IdeaId"].Value.ToString();
            }
            catch (Exception) { }

            conn.CloseConnection();
            
            return retVal;
        }

        /// <summary>
        /// Returns coming events for the project's resources; the using block disposes the
        /// connection after the explicit close, and errors during Fill are caught, leaving a
        /// possibly empty DataSet.
        /// </summary>
        public static DataSet GetComingResourceEvents(int projectId)
        {
            DataSet myDataSet = new DataSet();
            using (SQLConn conn = new SQLConn())
            {
                conn.OpenConnection();
                SqlCommand SelectCommand = new SqlCommand("GetComingResourceEvents", conn.Connection);
                SelectCommand.CommandType = CommandType.StoredProcedure;
                SelectCommand.Parameters.Add(new SqlParameter("@ProjectId", projectId));

                SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
                sqlDataAdapter.SelectCommand = SelectCommand;

                try
                {
                    sqlDataAdapter.Fill(myDataSet);
                }
                catch (Exception)
                {
                }
                conn.CloseConnection();
            }
            return myDataSet;
        }

        /// <summary>
        /// Calls the scalar function IdeaQuizsCount; no row or a NULL result gives 0, as in
        /// IdeaCountVisitor.
        /// </summary>
        public static int IdeaCountQuizs(int ideaId)
        {
            DataSet myDataSet = new DataSet();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            object result = new SqlCommand("SELECT dbo.IdeaQuizsCount(@ResourceId)", conn.Connection) { Parameters = { new SqlParameter("@ResourceId", ideaId) } }.ExecuteScalar();
            conn.CloseConnection();
            if (result != null)
            {
                int resultTest;
                int.TryParse(result.ToString(), out resultTest);
                return resultTest;
            }
            return 0;
        }
    }
}
