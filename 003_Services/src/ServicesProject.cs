using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using Entities;
using Dal.Project;
using Dal;
using System.Net.Http;
using kernel;
using kernel.Enums;


namespace Services
{
    /// <summary>
    /// Static facade over DalProject: each call maps the returned DataSet into entities with Mapper
    /// and, where needed, attaches service delegates. Methods whose projectId defaults to 0, or
    /// which take no project id, fall back to Common.CurrentProjectId, so they depend on session
    /// state set by InitializeSessions.
    /// </summary>
    public static class ServicesProject
    {

        #region "Project Services"
        /// <summary>
        /// Gets the specified project id.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <returns>the project entity which correspond to the project id.</returns>
        public static Entities.EntityProject Get(int projectId)
        {
            // The cache key carries both the project id and the passphrase, so an entry is reused
            // only for the same arguments that DalProject.Load receives in the factory lambda.
            using (DataSet ds = galrovex.CacheManager<DataSet>.Get(string.Format("CachedProjectGetInfo_{0}_{1}", projectId, CfgVar.ENC_TWITTER_PASSWORD_PHRASE),
                () => DalProject.Load(projectId, CfgVar.ENC_TWITTER_PASSWORD_PHRASE), 5, false))
            {

                // MapRow yields null when the DataSet holds no project, and the null check below
                // covers that case.
                Mapper<Entities.EntityProject> mapper = new Mapper<Entities.EntityProject>();

                // Get a project from Query
                Entities.EntityProject project = mapper.MapRow(ds);

                // The paths are derived values and are rebuilt from the id after every load.
                // Create relies on this to get LuceneIndexPath for the new index.
                if (project != null)
                {
                    //Add project path to project
                    project.LuceneIndexPath = CfgVar.LUCENE_INDEX_PATH + "tipi_" + project.ProjectId.ToString() + "\\";
                    // The storage folder follows the same "tipi_<id>\" pattern under
                    // DOC_STORAGE_PATH, so both folders of a project share one suffix.
                    project.StorageLocation = CfgVar.DOC_STORAGE_PATH + "tipi_" + project.ProjectId.ToString() + "\\";
                }

                return project;
            }
        }


        /// <summary>
        /// Gets all projects.
        /// </summary>
        /// <returns>All the project entities.</returns>
        public static List<Entities.EntityProject> GetAll()
        {
            Mapper<Entities.EntityProject> mapper = new Mapper<Entities.EntityProject>();

            DataSet ds = DalProject.GetAll();

            return mapper.MapList(ds);
        }


        /// <summary>
        /// Gets the project by domain.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <returns>a project entity which its project.Domain contains the string "domain".</returns>
        public static Entities.EntityProject GetByDomain(string domain)
        {

            // The same passphrase as in Get is passed, so a project loaded by domain is read the
            // same way as one loaded by id. The result is not cached here.
            DataSet ds = DalProject.LoadByDomain(domain, CfgVar.ENC_TWITTER_PASSWORD_PHRASE);
            Mapper<Entities.EntityProject> mapper = new Mapper<Entities.EntityProject>();

            // Get a project from Query
            Entities.EntityProject project = mapper.MapRow(ds);

            // These paths have to stay in step with Get: the same roots and the same "tipi_<id>\"
            // suffix.
            if (project != null)
            {
                //Add project path to project
                project.LuceneIndexPath = CfgVar.LUCENE_INDEX_PATH + "tipi_" + project.ProjectId.ToString() + '\\';
                project.StorageLocation = CfgVar.DOC_STORAGE_PATH + "tipi_" + project.ProjectId.ToString() + '\\';
            }

            return project;
        }

        /// <summary>
        /// Gets the projects to which a member has access.
        /// </summary>
        /// <param name="memberId">The member id.</param>
        /// <returns>List of projects to which the member referenced by its id has access.</returns>
        public static List<EntityProject> GetProjectsAccess(int memberId, ProjectKind kind)
        {
            DataSet projectsAccess = DalProject.GetProjectsAccess(memberId, kind);
            Mapper<EntityProject> mapper = new Mapper<EntityProject>();

            return mapper.MapList(projectsAccess);
        }


        /// <summary>
        /// Sets the role permission.
        /// </summary>
        /// <param name="roleId">The role id.</param>
        /// <param name="obj">The object part of the permission.</param>
        /// <param name="action">The action part of the permission.</param>
        public static void SetRolePermission(string roleId, string obj, string action)
        {
            DalProject.SetRolePermission(roleId, obj, action);
        }

        /// <summary>
        /// Removes all the permission for the role.
        /// </summary>
        /// <param name="roleId">The role id.</param>
        public static void EraseRolePermission(string roleId)
        {
            DalProject.EraseRolePermission(roleId);
        }

        /// <summary>
        /// Creates a project and returns its id.
        /// </summary>
        /// <param name="pOwnerId">The member id of the owner of the project.</param>
        /// <param name="title">The project title.</param>
        /// <param name="kind">The project kind.</param>
        /// <param name="pShortDescription">The project short description.</param>
        /// <param name="parentProjectId">An optional project id, setting it allow the
        /// project to have an association with its parent.
        /// </param>
        /// <returns>The created project id.</returns>
        public static int Create(int pOwnerId, string title, ProjectKind kind, string pShortDescription = "", int? parentProjectId = null)
        {
            // 1 is only a "still valid" marker; the value returned is either -1 or the id that
            // DalProject.Create gives back.
            int result = 1;
            // The trimmed description is kept aside and written by the Update call below. The
            // untrimmed value goes to DalProject.Create.
            string shortDescription = pShortDescription.Trim();

            // A whitespace-only title is rejected with -1 before any database work.
            if (title?.Trim() == "")
            {
                result = -1;
            }
            // Nothing is inserted unless the title check passed.
            if (result > 0)
            {
                //Create project features
                result = DalProject.Create(pOwnerId, title.Trim(), pShortDescription);

                // A non-positive result from the DAL means no project was created. That value is
                // returned as is, and no further setup runs.
                if (result > 0)
                {
                    // The new row is reloaded through Get so that ProjectId and LuceneIndexPath
                    // are filled before the fields below are set and saved.
                    Entities.EntityProject project = Get(result);
                    project.ShortDescription = shortDescription;
                    // The storage location set by Get is replaced with the main storage location,
                    // and that is what Update persists.
                    project.StorageLocation = CfgUtils.GetMainStorageLocation();
                    project.Kind = kind;

                    // Incoming address = "<id>.<salt>@<catch-all extension>", all lower case. '+',
                    // '/' and '=' in the salt are replaced by '-', '2' and 'Z', so the local part
                    // holds none of those three characters. Example: project 42 gives
                    // "42.<salt>@<extension>".
                    project.IncomingEmail = (result.ToString() + '.' + galrovex.Utils.GetSalt(5).Replace("+", "-").Replace("/", "2").Replace("=", "Z") + '@' + CfgVar.POP3_CATCHALL_EXTENSION).ToLower();

                    // Without a parent id, ParentProjectId keeps the value loaded from the
                    // database.
                    if (parentProjectId.HasValue)
                    {
                        project.ParentProjectId = parentProjectId.Value;
                    }

                    // Kind, description, storage, e-mail and parent are stored only by this
                    // Update. DalProject.Create does not receive them.
                    Update(project);

                    // The index is built last, once the project row is complete. CreateLuceneIndex
                    // swallows failures, so an indexing error does not change the returned id.
                    CreateLuceneIndex(project.ProjectId, project.LuceneIndexPath);
                }
            }

            return result;
        }


        /// <summary>
        /// Updates the specified project with the data of the project passed as a parameter.
        /// </summary>
        /// <param name="project">The project containing the data to sync with the database.</param>
        /// <returns> a number superior to 0 if the update operation succeeded, otherwise, returns a negative number.</returns>
        public static int Update(Entities.EntityProject project)
        {
            // Every editable field is written in one call, so a project entity has to be fully
            // loaded before it is passed here. Otherwise unloaded fields overwrite stored values.
            return DalProject.Update(project.Title, project.ShortDescription, project.LongDescription, project.StorageLocation, project.TwitterAccount, project.TwitterOAuthToken, project.TwitterOAuthTokenSecret, project.TwitterOAuthVerifier, project.NotifyByEmail, project.IncomingEmail, project.EnableRssFeed, project.InvitationEmailTemplateId, project.DigestEmailTemplateId, project.HasGuestAccess, project.HasAgreement, project.ProjectId, project.ParentProjectId, project.Kind);
        }


        /// <summary>
        /// Adds the member specified by its id to the specified project and applies the specified role.
        /// </summary>
        /// <param name="memberId">The member id.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="pRole">The name of the role that must be applied to the target
        /// member by this method.
        /// </param>
        /// <returns>
        /// -2 if member does not exists
        /// -1 if already member of project
        /// 1 if success
        /// </returns>
        public static int AddMember(int memberId, int projectId, string pRole = "")
        {
            // The DAL result (-2, -1 or 1) is returned unchanged.
            int result = DalProject.ProjectAddMember(memberId, projectId);

            // The role is applied whenever a role name is given, whatever the result of the add. A
            // member who already belongs to the project therefore still gets the role.
            if (!string.IsNullOrEmpty(pRole))
            {
                DalProject.ProjectMemberApplyRole(memberId, pRole, projectId);
            }

            return result;
        }

        /// <summary>
        /// Gets a list of project member identifiers.
        /// </summary>
        /// <param name="ExtPropKey">Key to search in the specified input</param>
        /// <param name="input">The input to searched,  it should be a array formated this way : [value1,value2,...,valuen]</param>
        /// <param name="orgId">The organization identifier.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="consumerId">The consumer identifier.</param>
        /// <returns>List of project member identifiers</returns>
        public static IEnumerable<int> GetProjectMembersIds(string ExtPropKey, string input, int? orgId = null, int? projectId = null, int? consumerId = null)
        {
            // With no project id, the session project is used.
            if (!projectId.HasValue)
            {
                projectId = Common.CurrentProjectId;
            }

            // A member can match in several rows, so Distinct keeps each pm_id once. The query
            // runs here, but the projection is evaluated lazily when the caller enumerates.
            return DalProject.GetMembers(ExtPropKey, input, projectId.Value, orgId, consumerId).Tables[0]
                         .AsEnumerable()
                         .Select(row => row.Field<int>("pm_id"))
                         .Distinct();
        }

        /// <summary>
        /// Returns all the Members for a project.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="pRowCount">The row count.</param>
        /// <returns>List of all Members for the specified project.</returns>
        public static List<Entities.EntityPMember> GetMembers(int projectId, int pRowCount = 0)
        {
            DataSet resultset = DalProject.GetMembers(pRowCount, projectId);
            Mapper<Entities.EntityPMember> mapper = new Mapper<Entities.EntityPMember>();
            // Each mapped member gets its GetMember delegate before it is returned.
            return MapProjectMemberDelegates(mapper.MapList(resultset));
        }

        /// <summary>
        /// Returns all the Member's ids for a project.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="pRowCount">The row count.</param>
        /// <returns>List of all Members ids for the specified project.</returns>
        public static IEnumerable<int> GetMembersIds(int projectId, int pRowCount = 0)
        {
            // pRowCount 0 is passed through unchanged. There is no Distinct here, so ids appear as
            // many times as the DAL returns them.
            return DalProject.GetMembers(pRowCount, projectId)
                         .Tables[0].AsEnumerable()
                         .Select(row => row.Field<int>("pm_id"));
        }


        /// <summary>
        /// Gets the online members for the specified project.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <returns>The List of Members that are currently online on the specified project.</returns>
        public static List<Entities.EntityPMember> GetOnlineMembers(int projectId)
        {
            DataSet resultset = DalProject.GetOnlineMembers(projectId);
            Mapper<Entities.EntityPMember> mapper = new Mapper<Entities.EntityPMember>();
            return MapProjectMemberDelegates(mapper.MapList(resultset));
        }
        #endregion

        #region "Services related to Messages"

        /// <summary>
        /// Gets all the articles in the take-one-community.
        /// </summary>
        /// <param name="pLng">The language of the articles to return.</param>
        /// <param name="pAllowNullLng">Indicates if it is allowed or not to have <c>null</c> language.</param>
        /// <param name="pRowCount">The row count.</param>
        /// <param name="pHighlighted">if set to <c>true</c>, only hignlighted articles are returned.</param>
        /// <param name="projectMemberId">The member who is trying to get the list of articles.</param>
        /// <returns>All the articles in the community.</returns>
        public static List<Entities.EntityMessage> GetArticles(string pLng, bool pAllowNullLng, int pRowCount, bool pHighlighted, int projectMemberId = 0)
        {
            Mapper<Entities.EntityMessage> mapper = new Mapper<Entities.EntityMessage>();
            // Articles are always read from the session project; this method has no project
            // parameter.
            DataSet articles = DalProject.GetArticles(pLng, pAllowNullLng, pRowCount, pHighlighted, Common.CurrentProjectId, projectMemberId);

            return ServicesMessage.MapDelegates(mapper.MapList(articles));
        }

        /// <summary>
        /// Gets the events related to the specified idea.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="ideaId">The idea id.</param>
        /// <param name="upcomingOnly">if set to <c>true</c>, only upcoming events are returned.</param>
        /// <param name="highlightedOnly">if set to <c>true</c>, only highlighted events are returned.</param>
        /// <param name="catList">The category list.</param>
        /// <returns>The events of the idea.</returns>
        public static List<Entities.EntityMessage> GetIdeaEvents(int projectId, int ideaId, bool upcomingOnly, bool highlightedOnly, string catList)
        {
            Mapper<Entities.EntityMessage> mapper = new Mapper<Entities.EntityMessage>();
            DataSet events = DalProject.GetIdeaEvents(projectId, ideaId, upcomingOnly, highlightedOnly, catList);

            return ServicesMessage.MapDelegates(mapper.MapList(events));
        }

        /// <summary>
        /// Gets all the articles in the take-one-community.
        /// </summary>
        /// <param name="pLng">The language of the articles to return.</param>
        /// <param name="pAllowNullLng">Indicates if it is allowed or not to have <c>null</c> language.</param>
        /// <param name="projectMemberId">The member who is trying to get the list of articles.</param>
        /// <param name="highlightedOnly">if set to <c>true</c>, only hignlighted articles are returned.</param>
        /// <returns>All the articles in the community.</returns>
        public static List<Entities.EntityMessage> GetArticles(string pLng, bool pAllowNullLng, int projectMemberId, bool highlightedOnly)
        {
            // Row count 0 is passed, and the member id is forwarded to the full overload.
            return GetArticles(pLng, pAllowNullLng, 0, highlightedOnly, projectMemberId);
        }

        /// <summary>
        /// Gets all articles in the community of the specified category .
        /// </summary>
        /// <param name="pCategoryId">The category id.</param>
        /// <param name="pLng">The language.</param>
        /// <param name="pAllowNullLng">Indicates if <c>null</c> language values for messages are allowed or not.</param>
        /// <param name="pRowCount">The row count.</param>
        /// <param name="pHighlighted">if set to <c>TRUE</c> only articles marked as essential are returned.</param>
        /// <returns>All articles of a given category.</returns>
        private static List<Entities.EntityMessage> GetArticlesFromCat(int pCategoryId, string pLng, bool pAllowNullLng, int pRowCount = 0, bool pHighlighted = false)
        {
            Mapper<Entities.EntityMessage> mapper = new Mapper<Entities.EntityMessage>();
            // The category is looked up in the session project only.
            DataSet ds = DalProject.GetArticlesFromCat(pCategoryId, pLng, pAllowNullLng, pRowCount, pHighlighted, Common.CurrentProjectId);

            return ServicesMessage.MapDelegates(mapper.MapList(ds));
        }


        /// <summary>
        /// Gets all articles in the community of the specified category .
        /// </summary>
        /// <param name="pCategoryId">The category id.</param>
        /// <param name="pLng">The language.</param>
        /// <param name="pAllowNullLng">Indicates if <c>null</c> language values for messages are allowed or not.</param>
        /// <param name="pHighlighted">if set to <c>TRUE</c> only articles marked as essential are returned.</param>
        /// <returns>All articles of a given category.</returns>
        public static List<EntityMessage> GetArticlesFromCat(int pCategoryId, string pLng, bool pAllowNullLng, bool pHighlighted)
        {
            return GetArticlesFromCat(pCategoryId, pLng, pAllowNullLng, 0, pHighlighted);
        }

        /// <summary>
        /// Gets the articles in the community from the specified tag.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="pTagId">The tag id.</param>
        /// <param name="pLng">The language.</param>
        /// <param name="pAllowNullLng">Indicates if <c>null</c> language values for messages are allowed or not.</param>
        /// <param name="pRowCount">The row count.</param>
        /// <param name="pHighlighted">if set to <c>TRUE</c> only articles marked as essential are returned.</param>
        /// <returns>All articles with of a given tag.</returns>
        public static List<Entities.EntityMessage> GetArticlesFromTag(int projectId, int pTagId, string pLng, bool pAllowNullLng, int pRowCount = 0, bool pHighlighted = false)
        {
            DataSet ds = DalProject.GetArticlesFromTag(pTagId, pLng, pAllowNullLng, pRowCount, pHighlighted, projectId);

            Mapper<Entities.EntityMessage> mapper = new Mapper<Entities.EntityMessage>();
            return ServicesMessage.MapDelegates(mapper.MapList(ds));
        }


        /// <summary>
        /// Gets the system tags used for ideas and articles.
        /// </summary>
        /// <param name="pOrderByWeight">if set to <c>TRUE</c> the results returned result set will be ordered by tag weight.</param>
        /// <param name="pRowCount">The row count.</param>
        /// <param name="lng">The language of the tags.</param>
        /// <param name="projectId">The project id from which tags should be collected.</param>
        /// <param name="guestMode">When not 0 it means that guest mode validation should be done,</param>
        /// <param name="extProp">The extended property key, used to filter user tag id any.</param>
        /// <param name="extPropValue">The extended property value.</param>
        /// <returns> all the tags in the system . </returns>
        public static IEnumerable<Entities.EntityTag> GetTags(bool pOrderByWeight = true, int pRowCount = 0, string lng = null, int projectId = 0, bool guestMode = false, string extProp = "", string extPropValue = "")
        {
            // A projectId of 0 means "use the session project".
            if (projectId == 0)
            {
                projectId = Common.CurrentProjectId;
            }

            Mapper<Entities.EntityTag> mapper = new Mapper<Entities.EntityTag>();

            DataSet tags = DalProject.GetTags(pOrderByWeight, pRowCount, projectId, lng, guestMode, extProp, extPropValue);

            return mapper.MapList(tags);
        }


        /// <summary>
        /// Gets all the available system tags for the specified project.
        /// </summary>
        /// <param name="projectId">the project id for which you need available system tag</param>
        /// <param name="pLng">The language.</param>
        /// <param name="pRowCount">The row count.</param>
        /// <param name="exclude">Indicates if a list of systag id should be excluded from the result list.</param>
        /// <returns>The list of available open badge</returns>
        public static IEnumerable<Entities.EntitySysTag> GetSystemTags(int projectId, string pLng = "", int pRowCount = 0, bool exclude = false)
        {
            // The project, language and row-count filters are applied by the DAL. Exclusion is
            // applied afterwards, in memory.
            DataSet ds = DalProject.GetSystemTags(pLng, pRowCount, projectId);
            Mapper<EntitySysTag> mapper = new Mapper<EntitySysTag>();
            List<EntitySysTag> systagsList = mapper.MapList(ds);

            // filtering system tag list
            if (exclude && !string.IsNullOrEmpty(CfgVar.EXCLUDE_SYSTAG))
            {
                // int.Parse runs lazily, inside ToList. A malformed entry therefore throws within
                // this try, and the list is returned unfiltered.
                try
                {
                    IEnumerable<int> toExclude = CfgVar.EXCLUDE_SYSTAG.Split(',').Select(s => int.Parse(s));
                    systagsList = systagsList.Where(s => !toExclude.Any(x => x == s.TagId)).ToList();
                }
                catch (Exception)
                {
                }
            }

            return systagsList;
        }

        /// <summary>
        /// Gets all the available system tags for the specified project.
        /// </summary>
        /// <param name="projectId">the id of the project </param>
        /// <returns>The list of available open badge</returns>
        public static IEnumerable<Entities.EntitySysTag> GetSystemTags(int projectId)
        {
            // This overload never filters: no language, no row limit, no exclusion.
            DataSet ds = DalProject.GetSystemTags("", 0, projectId);
            Mapper<EntitySysTag> mapper = new Mapper<EntitySysTag>();
            return mapper.MapList(ds);
        }


        /// <summary>
        /// Gets the used system tags.
        /// i .e. : atleast one document is attached to this system tags.
        /// </summary>
        /// <param name="pArea">The area : idea, article or, by default, all.</param>
        /// <param name="pRowCount">The row count.</param>
        /// <param name="guestmodeSessionEnabled">indicates if the guest mode must be used.</param>
        /// <param name="extProp">The ext prop.</param>
        /// <param name="extPropValue">The ext prop value.</param>
        /// <returns>the tags which are used by at least one idea or article or, by default, at least one idea or article.</returns>
        public static IEnumerable<Entities.EntitySysTag> GetUsedSystemTags(string pArea = "all", int pRowCount = 0, bool guestmodeSessionEnabled = false, string extProp = "", string extPropValue = "")
        {
            string transferedArea = pArea.ToLower();
            if (transferedArea != "idea" && transferedArea != "article") transferedArea = "all";

            // The DataSet is disposed when the block ends. MapList has already copied the rows
            // into entities by then.
            using (DataSet ds = DalProject.GetUsedSystemTags(pArea, pRowCount, Common.CurrentProjectId, guestmodeSessionEnabled, extProp, extPropValue))
            {
                Mapper<Entities.EntitySysTag> mapper = new Mapper<Entities.EntitySysTag>();
                return mapper.MapList(ds);
            }
        }

        /// <summary>
        /// Add the stream theme specified as parameter in the project features.
        /// </summary>
        /// <param name="streamTheme">The system tag to add as featured stream theme.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <returns>the stream theme id or -1 if the parameter streamTheme is an empty string</returns>
        public static int AddStreamTheme(string streamTheme, int projectId)
        {
            int id = -1;
            // A whitespace-only theme is treated as empty, and -1 is returned without a database
            // call.
            string trimmedStreamTheme = streamTheme.Trim();
            if (!string.IsNullOrEmpty(trimmedStreamTheme))
            {
                // adding the stream theme.
                id = DalProject.AddStreamTheme(trimmedStreamTheme, projectId);
            }

            return id;
        }


        /// <summary>
        /// Proposes the tags based on the specified typed chars.
        /// </summary>
        /// <param name="pTypedChars">The typed chars.</param>
        /// <param name="pLng">The language.</param>
        /// <param name="projectId">The project.</param>
        /// <returns>A List of tags which begin with the specified char.</returns>
        public static List<EntityTag> ProposeTags(string pTypedChars, string pLng = "", int projectId = 0)
        {
            // A projectId of 0 means "use the session project".
            if (projectId == 0)
            {
                projectId = Common.CurrentProjectId;
            }

            Mapper<Entities.EntityTag> mapper = new Mapper<Entities.EntityTag>();
            // Whether proposals are sorted by weight is set by IDEA_TAG_PROPOSE_SORTBYWEIGHT, not
            // by the caller.
            DataSet ds = DalProject.ProposeTags(pTypedChars, pLng, projectId, CfgVar.IDEA_TAG_PROPOSE_SORTBYWEIGHT);
            return mapper.MapList(ds);
        }


        /// <summary>
        /// Proposes the tags and filters by the specified typed chars.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <param name="projectId">The project.</param>
        /// <param name="guestMode">When not 0 it means that guest mode validation should be done,</param>
        /// <param name="extProp">The ext prop.</param>
        /// <param name="extPropValue">The ext prop value.</param>
        /// <returns>
        /// A List of tags.
        /// </returns>
        public static IEnumerable<Entities.EntityTag> LoadTags(string culture, int projectId, bool guestMode = false, string extProp = "", string extPropValue = "")
        {
            // Tags are always ordered by weight, with no row limit.
            return GetTags(true, 0, culture, projectId, guestMode, extProp, extPropValue);
        }






        /// <summary>
        /// Proposes the related tags based on the specified typed chars and tag list.
        /// </summary>
        /// <param name="pTypedChars">The typed chars.</param>
        /// <param name="pTagList">The tag list.</param>
        /// <returns>A List of tags which begin with the specified char and which are related to tags in the list specified as parameter.</returns>
        public static List<Entities.EntityTag> ProposeRelatedTags(string pTypedChars, string pTagList)
        {
            // With no tag list, the plain proposal is used, which works on the session project.
            if (pTagList == null || pTagList == "")
            {
                return ProposeTags(pTypedChars);
            }
            // The DAL gets the number of comma-separated entries. Example: "4,9,12" gives 3.
            int pTagListCount = pTagList.Split(',').Length;

            Mapper<Entities.EntityTag> mapper = new Mapper<Entities.EntityTag>();
            // No project id is passed here, unlike ProposeTags.
            DataSet ds = DalProject.ProposeRelatedTags(pTypedChars, pTagList, pTagListCount);

            return mapper.MapList(ds);
        }

        /// <summary>
        /// Proposes tags based on pTypedChars.
        /// </summary>
        /// <param name="pTypedChars">The typed chars.</param>
        /// <returns>A List of tags which begin with the specified char and which are related to tags in the list specified as parameter.</returns>
        public static List<Entities.EntityTag> ProposeRelatedTags(string pTypedChars)
        {
            return ProposeTags(pTypedChars);
        }


        /// <summary>
        /// Gets the project status.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <returns>
        /// The statuses of the project
        /// </returns>
        public static IEnumerable<EntityProjectStatus> ProjectStatus(int projectId)
        {
            Mapper<EntityProjectStatus> mapper = new Mapper<EntityProjectStatus>();
            DataSet ds = DalCommon.GetStatusDS(projectId);
            return mapper.MapList(ds);
        }

        #endregion

        #region "Services related to category & tags"
        public static List<EntityTag> GetUsedCategoriesSubTree(int pParentCategoryId, string pLng, int projectId)
        {
            Mapper<EntityTag> mapper = new Mapper<EntityTag>();
            DataSet ds = DalProject.GetUsedCategorySubTree(pParentCategoryId, pLng, projectId);
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Gets the root category tree.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="pUsedOnly">if set to <c>true</c> only root categories which have at least one message attached or which have at least one child (even recursive) with at least one message attached.</param>
        /// <param name="pLng">The language.</param>
        /// <returns>All the root categories.</returns>
        public static IEnumerable<Entities.EntityTag> GetRootCategoryTree(int projectId, bool pUsedOnly = false, string pLng = "")
        {
            Mapper<Entities.EntityTag> mapper = new Mapper<Entities.EntityTag>();
            DataSet ds = DalProject.GetRootCategoryTree(pUsedOnly, pLng, projectId);
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Gets the root category tree.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="pLng">The language.</param>
        /// <returns>All the root categories, no matter which are attached or not.</returns>
        public static IEnumerable<Entities.EntityTag> GetRootCategoryTree(int projectId, string pLng)
        {
            return GetRootCategoryTree(projectId, false, pLng);
        }

        /// <summary>
        /// Gets the root planificiation tree.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <returns>The list of root plannification</returns>
        public static List<EntityEmpPlannification> GetRootPlannificationTree(int projectId)
        {
            Mapper<Entities.EntityEmpPlannification> mapper = new Mapper<Entities.EntityEmpPlannification>();
            DataSet ds = DalProject.GetRootPlannificationTree(projectId);
            return mapper.MapList(ds);
        }
        #endregion

        #region "IDEAS SERVICES"
        /// <summary>
        /// Gets the ideas.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="pAllowNullLng">Indicates if <c>null</c> language values for messages are allowed or not.</param>
        /// <param name="sort">allow sorting, based on subject, decreasing updated date, or decreasing rating score or number, information exchanges</param>
        /// <param name="rows">The number of rows to extract</param>
        /// <returns>a collection of idea identifiers.</returns>
        public static IEnumerable<int> GetIdeas(int projectId, string culture = "", bool pAllowNullLng = true, string sort = "default", int rows = 0)
        {
            // The project id goes after the sort and row arguments, and the last flag is always
            // false. Only the idea_id column is read.
            return DalProject.GetIdeas(culture, pAllowNullLng, sort, rows, projectId, false).Tables[0]
                            .AsEnumerable()
                            .Select(row => row.Field<int>("idea_id"));
        }

        /// <summary>
        /// Gets all the ideas.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <returns>All ideas in a List.</returns>
        public static List<Entities.EntityIdea> GetIdeasForSelection(int projectId)
        {
            DataSet ds = DalProject.GetIdeasForSelection(projectId);
            Mapper<Entities.EntityIdea> mapper = new Mapper<Entities.EntityIdea>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Gets all ideas in the community of the specified category.
        /// </summary>
        /// <param name="projectId">The project Id.</param>
        /// <param name="categoryId">The category id.</param>
        /// <param name="lng">The language in which tags should be filtered</param>
        /// <param name="allowNullLng">Indicates if ideas with no specified language should be returned as well.</param>
        /// <param name="sortKind">The sort mode.</param>
        /// <param name="rowCount">Useful to limit the number of ideas extracted from the database.</param>
        /// <returns>All ideas in the take-one community of a given category with language filtering.</returns>
        public static List<EntityIdea> GetIdeasFromCat(int projectId, int categoryId, string lng = null, bool allowNullLng = true, string sortKind = "default", int rowCount = 0)
        {
            DataSet ds = DalProject.GetIdeasFromCat(categoryId, lng, allowNullLng, sortKind, rowCount, projectId);
            Mapper<EntityIdea> mapper = new Mapper<EntityIdea>();

            // Ideas are given their service delegates before they are returned.
            return ServicesIdea.MapDelegates(mapper.MapList(ds));
        }



        /// <summary>
        /// Gets highlighted ideas.
        /// </summary>
        /// <param name="pCategoryId">The category id.</param>
        /// <param name="pLng">The language in which tags should be filtered</param>
        /// <param name="pAllowNullLng">Indicates if ideas with no specified language should be returned as well.</param>
        /// <param name="pRowCount">The number of rows to extract</param>
        /// <returns>All the ideas which have been marked as essential.</returns>
        public static IEnumerable<Entities.EntityIdea> GetHighlighedIdeas(int pCategoryId = 0, string pLng = null, bool pAllowNullLng = true, int pRowCount = 0)
        {
            Mapper<Entities.EntityIdea> mapper = new Mapper<Entities.EntityIdea>();
            // Highlighted ideas are always taken from the session project.
            DataSet ds = DalProject.GetHighlighedIdeas(pCategoryId, pLng, pAllowNullLng, pRowCount, Common.CurrentProjectId);
            return ServicesIdea.MapDelegates(mapper.MapList(ds));
        }



        /// <summary>
        /// Searches for the specified search query.
        /// This function return a list of post resulting of the search
        /// and sorted by relevance.
        /// </summary>
        /// <param name="pKeywords">The search query.</param>
        /// <param name="luceneIndexPath">lucene index path (based on project id)</param>
        /// <returns>A List of posts.</returns>
        public static List<string> SearchIdeas(string pKeywords, string luceneIndexPath)
        {
            // The keywords are trimmed before searching. The caller chooses the index, so passing
            // another project's path searches that project.
            return ServicesLucenesearcher.Search(pKeywords.Trim(), luceneIndexPath);
        }



        /// <summary>
        /// Sorts a list of found ideas and return the ordered list of ideas.
        /// </summary>
        /// <param name="pIdeaList">The list of idea identifiers whish must be sorted, items are separated by a comma (,).</param>
        /// <param name="pSort">allow sorting, based on subject, decreasing updated date, or decreasing rating score or number, information exchanges</param>
        /// <param name="projectId">The project identifier.</param>
        /// <returns>the sorted idea identifiers</returns>
        public static IEnumerable<int> SortFoundIdeas(string pIdeaList, string pSort, int projectId)
        {
            // The list is handed over as a comma-separated string, and the DAL returns the ids in
            // sorted order. The last argument is always empty.
            return DalProject.SortFoundIdeas(pIdeaList, pSort, projectId, "")
                            .Tables[0]
                            .AsEnumerable()
                            .Select(row => row.Field<int>("idea_id"));
        }

        #endregion

        #region "Lucene related"

        /// <summary>
        ///  method for creating a Lucene index for the specified project and file path.
        /// </summary>
        /// <param name="projectId">the id of the project</param>
        /// <param name="filePath">the index path</param>
        public static void CreateLuceneIndex(int projectId, string filePath)
        {
            // Any exception from indexing is discarded, so a project can exist without an index
            // and callers are not told.
            try
            {
                ServicesLuceneIndexer.IndexProject(projectId, filePath);
            }
            catch (Exception)
            {
            }
        }

        #endregion

            #region "Notification"

        /// <summary>
        /// Notifications for the specified project.
        /// Notifications can be by tweeter and/or email.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="pEvent">The notification event code.</param>
        /// <param name="pObjId">The id of the object.</param>
        public static void AllNotification(EntityProject project, string pEvent, int pObjId)
        {
            // Twitter is tried before e-mail. Each channel checks its own setting, so either one,
            // both or neither may fire.
            TwitterNotification(project, pEvent, pObjId);
            EmailNotification(project, pEvent, pObjId);
        }

        /// <summary>
        /// Allow twitter to be notified
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="pEvent">The notification event code.</param>
        /// <param name="pObjId">The id of the object.</param>
        public static void TwitterNotification(EntityProject project, string pEvent, int pObjId)
        {
            // Both the OAuth token and the verifier have to be present. A token alone sends
            // nothing.
            if (!string.IsNullOrEmpty(project.TwitterOAuthToken) && !string.IsNullOrEmpty(project.TwitterOAuthVerifier))
            {
                DalProject.TwitterNotification(pEvent, pObjId, project.ProjectId);
            }
        }

        /// <summary>
        /// Allow client to receive emails
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="pEvent">The notification event code.</param>
        /// <param name="pObjId">The id of the object.</param>
        public static void EmailNotification(EntityProject project, string pEvent, int pObjId)
        {
            // E-mail goes out only when the project has NotifyByEmail set.
            if (project.NotifyByEmail)
            {
                DalProject.EmailNotification(pEvent, pObjId, project.ProjectId);
            }
        }

        #endregion

        #region "LIST SERVICES"

        /// <summary>
        /// Gets the lists.
        /// </summary>
        /// <param name="pShowSystem">if set to <c>true</c>, the system list will be also returned, otheriwse, only user created
        /// lists will be returned.
        /// </param>
        /// <param name="projectId">The project id.</param>
        /// <returns>All the lists for the take-one community.</returns>
        public static List<Entities.EntityList> GetLists(bool pShowSystem = false, int projectId = 0)
        {
            // A projectId of 0 means "use the session project".
            if (projectId == 0)
            {
                projectId = Common.CurrentProjectId;
            }
            Mapper<Entities.EntityList> mapper = new Mapper<Entities.EntityList>();
            DataSet ds = DalProject.GetLists(pShowSystem, projectId);
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Gets the information about the current consumer.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <returns>the consumer which correspond to the consumer name in the system tag featured.</returns>
        public static Entities.EntityConsumer GetDefaultAPIConsumerInfo(int projectId)
        {
            Mapper<Entities.EntityConsumer> mapper = new Mapper<Entities.EntityConsumer>();
            DataSet ds = DalProject.GetDefaultAPIConsumerInfo(projectId);
            // MapRow gives a single consumer, or null when the project has none.
            return mapper.MapRow(ds);
        }

        #endregion

        #region "MEMBERS SERVICES"

        /// <summary>
        /// Gets the member stats.
        /// </summary>
        /// <param name="dateTo">The date to.</param>
        /// <param name="durationUnit">Duration unit.</param>
        /// <param name="duration">The duration.</param>
        /// <param name="projectId">The project.</param>
        /// <returns>All the stat member for a given period.</returns>
        public static List<Entities.EntityPMember> GetMemberStats(DateTime dateTo, string durationUnit, int duration, int projectId)
        {
            Mapper<Entities.EntityPMember> mapper = new Mapper<Entities.EntityPMember>();
            DataSet ds = DalProject.GetMemberStats(dateTo, durationUnit, duration, projectId);
            return ServicesPMember.MapDelegates(mapper.MapList(ds));
        }

        /// <summary>
        /// Gets the SPOC ids for the take-one community.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <returns>the id of the members which are SPOC.</returns>
        public static List<int> GetSpocIds(int projectId)
        {
            // An empty list comes back when the DataSet is not valid.
            List<int> spocIdList = new List<int>();
            DataSet spocList = DalProject.GetSpoc(projectId);
            if (galrovex.Utils.IsDataSetValid(spocList))
            {
                foreach (DataRow row in spocList.Tables[0].Rows)
                {
                    // The value is parsed through ToString, so a null or non-numeric spoc_id
                    // throws here.
                    spocIdList.Add(int.Parse(row["spoc_id"].ToString()));
                }
            }
            return spocIdList;
        }

        /// <summary>
        /// Gets the SPOC ids.
        /// </summary>
        /// <param name="pPmId">The project member id whom we want to get the SPOC (if possible).</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="pDesigner">if set to <c>true</c>, then application designer will be returned also.</param>
        /// <param name="pInstructor">if set to <c>true</c>, then instructor will be returned also.</param>
        /// <returns>Filtered list of SPOC member ids.</returns>
        public static List<EntitySpoc> GetSpoc(int pPmId, int projectId, bool pDesigner = true, bool pInstructor = true)
        {
            // This DataSet is always replaced by one of the branches below.
            DataSet ds = new DataSet();
            // The member-specific query runs when a member id is given or when both flags are
            // true. Otherwise the project-wide SPOC list is returned.
            if (pPmId > 0 || (pDesigner & pInstructor))
            {
                ds = DalProject.GetSpoc(pPmId, pDesigner, pInstructor, projectId);
            }
            else
            {
                ds = DalProject.GetSpoc(projectId);
            }
            Mapper<Entities.EntitySpoc> mapper = new Mapper<Entities.EntitySpoc>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Gets the project member from its email adress.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns>a project member entitiy or <c>null</c> if the email is not found.</returns>
        public static Entities.EntityPMember GetPMemberFromEmail(string email)
        {
            Mapper<Entities.EntityPMember> mapper = new Mapper<Entities.EntityPMember>();
            // The lookup is limited to the session project, so the same e-mail can give different
            // members in different projects.
            DataSet ds = DalProject.GetPMemberFromEmail(email, Common.CurrentProjectId);
            return mapper.MapRow(ds);
        }

        #endregion

        #region "Trends services"

        /// <summary>
        /// Gets the trending topics.
        /// </summary>
        /// <param name="pCount">The count.</param>
        /// <param name="pDurationUnit">Duration unit.</param>
        /// <param name="pDuration">The duration.</param>
        /// <param name="pCatId">The category id.</param>
        /// <param name="projectId">The project.</param>
        /// <returns>Example: Hot, Cool, Recent|2007:03:29:03:03,2009:03:29:03:03,2009:03:29:03:03|class=hot,class=cool,class=normal , Example: Working, Virtual Trainer (VT), eCommerce Platform |2007:03:29:03:03,2007:03:29:03:03,2008:03:29:03:03|class=normal,class=normal,class=normal.</returns>
        public static List<Entities.EntityTag> GetTrendingTopics(int pCount, string pDurationUnit, int pDuration, int pCatId, int projectId)
        {
            Mapper<Entities.EntityTag> mapper = new Mapper<Entities.EntityTag>();
            DataSet ds = DalProject.GetTrendingTopics(pCount, pDurationUnit, pDuration, pCatId, projectId);
            return mapper.MapList(ds);
        }

        #endregion

        #region "User extended properties"

        /// <summary>
        /// Gets the user ext prop definitions.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <returns>The list of extended properties definitions</returns>
        public static List<EntityExtPropDef> GetExtPropDef(int projectId)
        {
            // The culture comes from the session, not from the caller.
            using (DataSet ds = DalProject.GetExtPropDef(projectId, Common.CurrentCulture))
            {
                Mapper<EntityExtPropDef> mapper = new Mapper<EntityExtPropDef>();
                List<EntityExtPropDef> extPropDefs = mapper.MapList(ds);

                return extPropDefs;
            }
        }

        /// <summary>
        /// Adds the ext prop definitions.
        /// </summary>
        /// <param name="extPropDef">A definition of an extended property.</param>
        /// <returns>the id of the added extended properties definitions</returns>
        public static int AddExtPropDef(EntityExtPropDef extPropDef)
        {
            // A null or empty key returns -1 without a database call. A key made only of spaces
            // passes this check and is then trimmed to an empty string.
            if (!string.IsNullOrEmpty(extPropDef.Key))
            {
                return DalProject.AddExtPropDef(extPropDef.Key.Trim(), extPropDef.Type, extPropDef.Label, extPropDef.IsIdeaPublic, extPropDef.IsArticlePublic, extPropDef.IsEventPublic, extPropDef.IsPMPublic, extPropDef.ProjectId, extPropDef.Kind);
            }
            return -1;
        }
        #endregion

        #region "Experience Points"

        /// <summary>
        /// Gets a List of ExperiencePoint assigned to a project member
        /// </summary>
        /// <param name="projectId">The ID of the project containing the project member</param>
        /// <param name="memberId">The ID of the member</param>
        /// <param name="consumerId">The ID of the consumer</param>
        public static List<EntityExperiencePoint> GetMemberExperiencePointList(int projectId, int memberId, int consumerId)
        {
            Mapper<EntityExperiencePoint> mapper = new Mapper<EntityExperiencePoint>();
            DataSet xpsDs = DalProject.GetMemberExperiencePointList(projectId, memberId, consumerId);

            return mapper.MapList(xpsDs);
        }

        /// <summary>
        /// Gets a List of ExperiencePoint assigned to a project member
        /// </summary>
        /// <param name="lng">The desired locale of the experience points</param>
        public static List<EntityExperiencePoint> GetExperiencePointList(string lng)
        {
            Mapper<EntityExperiencePoint> mapper = new Mapper<EntityExperiencePoint>();
            DataSet xpsDs = DalProject.GetExperiencePointList(lng);

            return mapper.MapList(xpsDs);
        }
        #endregion

        #region "Organisations"

        /// <summary>
        /// Gets the organisations.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="pLng">The language.</param>
        /// <returns>
        /// Organisation tree for the project
        /// </returns>
        public static List<EntityOrganization> GetOrganisationTree(int projectId, int organizationId = 0, string pLng = "")
        {
            Mapper<EntityOrganization> mapper = new Mapper<EntityOrganization>();
            // organizationId 0 and an empty language are passed through unchanged.
            return mapper.MapList(DalProject.GetOrganisationTree(organizationId, pLng, projectId));


        }

        #endregion

        #region "Competencies"

        /// <summary>
        /// Gets all the competencies trees
        /// </summary>
        public static List<EntityCompetency> GetCompetenciesTree()
        {
            Mapper<EntityCompetency> mapper = new Mapper<EntityCompetency>();
            // Competencies are read for the session project only.
            DataSet competenciesDs = DalProject.GetCompetenciesTree(Common.CurrentProjectId);

            return mapper.MapList(competenciesDs);
        }

        /// <summary>
        /// Gets all the root competencies
        /// </summary>
        /// <param name="projectId">The current project identifier.</param>
        /// <param name="lng">Current selected locale</param>
        public static List<EntityCompetency> GetRootCompetenciesTree(int projectId, string lng)
        {
            Mapper<EntityCompetency> mapper = new Mapper<EntityCompetency>();
            DataSet competenciesDs = DalProject.GetRootCompetenciesTree(projectId, lng);

            return mapper.MapList(competenciesDs);
        }
        #endregion

        #region "OTHER SERVICES"


        /// <summary>
        /// Gets the admin list.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="extProp">The extended property.</param>
        /// <returns>List of admin and designer</returns>
        public static List<EntityPMember> GetAdminList(int projectId, string extProp)
        {
            Mapper<EntityPMember> mapper = new Mapper<EntityPMember>();
            DataSet ds = DalProject.GetAdminList(projectId, extProp);
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Passwords the create request.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="resetKey">The reset key.</param>
        public static void PasswordCreateRequest(string email, string resetKey)
        {
            DalProject.PasswordCreateRequest(email, resetKey);
        }


        /// <summary>
        /// Adds a project member to the public social activity research directory
        /// </summary>
        /// <param name="projectMemberId">The project member identifier.</param>
        /// <param name="object">The object.</param>
        /// <param name="type">The type.</param>
        /// <returns>TRUE if the member is registered to the social activity research registry, otherwise, FALSE.</returns>
        public static bool Notify(int projectMemberId, int @object, string type)
        {
            return DalProject.NotifyMe(projectMemberId, @object, type);
        }

        /// <summary>
        /// Count of the online users
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <returns>the number of the online users</returns>
        public static int OnlineMemberCount(int projectId)
        {
            return DalProject.OnlineMemberCount(projectId);
        }


        /// <summary>
        /// Count the numbers of member connected in the day
        /// </summary>
        /// <returns>The number of member in a day</returns>
        public static int TodayMemberCount()
        {
            return DalProject.TodayMemberCount();
        }

        #endregion


        /// <summary>
        /// Gets the category tree from a parent category
        /// </summary>
        /// <param name="categoryId">Refers to the id category from which you want the tree children</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="OnlyUsedCat">indicate if only used categories should be returned</param>
        /// <param name="extProp">The ext prop.</param>
        /// <param name="extPropValue">The ext prop value.</param>
        /// <returns>
        /// The list of categories with the given category id has the parent
        /// </returns>
        public static IEnumerable<Entities.EntityTag> GetCategoryTree(int categoryId = 0, int projectId = 0, int OnlyUsedCat = 0, string extProp = "", string extPropValue = "")
        {
            // A projectId of 0 means "use the session project"; the culture always comes from the
            // session.
            if (projectId == 0)
            {
                projectId = Common.CurrentProjectId;
            }

            using (DataSet ds = DalProject.GetCategoryTree(categoryId, Common.CurrentCulture, projectId, OnlyUsedCat, extProp, extPropValue))
            {
                Mapper<EntityTag> mapper = new Mapper<EntityTag>();
                List<EntityTag> categoryTree = mapper.MapList(ds);
                // The categories are given their tag delegates before they are returned.
                return ServicesTag.MapDelegates(categoryTree);
            }
        }

        /// <summary>
        /// Gets the category tree from a parent category
        /// </summary>
        /// <param name="lng">The language.</param>
        /// <param name="categoryId">Refers to the id category from which you want the tree children</param>
        /// <param name="projectId">The project identifier.</param>
        /// <returns>The list of categories with the given category id has the parent</returns>
        public static List<EntityTag> GetCategoryTree(string lng, int categoryId = 0, int projectId = 0)
        {
            // Unlike the overload above, the language comes from the caller, and no used-only or
            // extended-property filter is applied.
            if (projectId == 0) projectId = Common.CurrentProjectId;

            using (DataSet ds = DalProject.GetCategoryTree(categoryId, lng, projectId, 0, "", ""))
            {
                Mapper<EntityTag> mapper = new Mapper<EntityTag>();
                var categoryTree = mapper.MapList(ds);
                return ServicesTag.MapDelegates(categoryTree);
            }
        }

        #region "Session"
        /// <summary>
        /// Initialize the sessions of member,  project and consumer from the authKey
        /// </summary>
        /// <param name="authKey">the authentification key of member </param>
        /// <returns>true if the login was a success,  otherwise the result will be false</returns>
        public static bool InitializeSessions(string authKey)
        {
            // The ids start at 0, and TryParse also leaves 0 when a column is not a number. Values
            // of 0 or less are never written to the session.
            int sessionMemberId = 0;
            int sessionProjectId = 0;
            int sessionConsumerId = 0;

            // Only the table named "Result" is read. Only its first row is used.
            DataTable resultsTables = SQLUtils_New.GetAuthInfo(authKey).Tables["Result"];

            // No row means the key is unknown: the session is left as it was, and false is
            // returned.
            if (resultsTables.Rows.Count > 0)
            {
                int.TryParse(resultsTables.Rows[0]["member_id"].ToString(), out sessionMemberId);
                int.TryParse(resultsTables.Rows[0]["project_id"].ToString(), out sessionProjectId);
                int.TryParse(resultsTables.Rows[0]["consumer_id"].ToString(), out sessionConsumerId);

                if (sessionMemberId > 0)
                {
                    // Each id is applied on its own, so a row can set the member without a project
                    // or consumer.
                    Common.CurrentMemberId = sessionMemberId;
                }
                if (sessionProjectId > 0)
                {
                    // The id is set before the project is loaded, so Common.CurrentProject matches
                    // CurrentProjectId.
                    Common.CurrentProjectId = sessionProjectId;
                    Common.CurrentProject = ServicesProject.Get(sessionProjectId);
                }
                if (sessionConsumerId > 0)
                {
                    Common.Consumer = ServicesConsumer.Get(sessionConsumerId, "", "");
                }
            }
            else
            {
                return false;
            }

            // Any row counts as success, even when none of its ids was usable and nothing was set.
            return true;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Change the exists delegate from all the member in the project
        /// </summary>
        /// <param name="projectMembers">The list of the project members</param>
        /// <returns>A new list with the new delegates</returns>
        private static List<EntityPMember> MapProjectMemberDelegates(List<EntityPMember> projectMembers)
        {
            // The list is changed in place, and the same instance is returned.
            foreach (EntityPMember projectMember in projectMembers)
            {
                MapDelegate(projectMember);
            }
            return projectMembers;
        }


        /// <summary>
        /// Change delegate from project member
        /// </summary>
        /// <param name="projectMember">The project member to change the delegates</param>
        /// <returns>The project member with the new delegates</returns>
        private static EntityPMember MapDelegate(EntityPMember projectMember)
        {
            // Null members are skipped and returned as null.
            if (projectMember != null)
            {
                // The delegate is attached here so that the member record can be loaded on demand
                // through ServicesMember.Get.
                projectMember.GetMember = Services.ServicesMember.Get;
            }
            return projectMember;
        }

        /// <summary>
        /// number of comment in a steam
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <returns>The comment number</returns>
        public static int GetNumberComment(int projectId)
        {
            return DalProject.GetNumberComment(projectId);
        }

        /// <summary>
        /// number of likes in a project
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <returns>The project likes number</returns>
        public static int GetNumberLikes(int projectId)
        {
            return DalProject.GetNumberLikes(projectId);
        }

        /// <summary>
        /// Get user's information by project, sorted  DESC by date of connexion
        /// Restrained by the GetMembers function of DAL
        /// </summary>
        /// <param name="projectId">The id of project</param>
        /// <returns>A list of EntityPMember with attribute MemberStat !=null  </returns>
        public static List<EntityPMember> GetAllProjectMembers(int projectId)
        {
            Mapper<EntityPMember> mapper = new Mapper<EntityPMember>();
            DataSet ds = DalProject.GetAllProjectMembers(projectId);

            return ServicesPMember.MapDelegates(mapper.MapList(ds));
        }

        /// <summary>
        /// Gets all admin project members.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <returns>List of project members who are administrator</returns>
        public static List<EntityPMember> GetAllAdminProjectMembers(int projectId)
        {
            Mapper<EntityPMember> mapper = new Mapper<EntityPMember>();
            DataSet ds = DalProject.GetAllAdminProjectMembers(projectId);

            return ServicesPMember.MapDelegates(mapper.MapList(ds));
        }

        /// <summary>
        /// Gets a dataset made of many ids of ideas
        /// </summary>
        /// <param name="resourceSearch">The resource search object containing search parameters</param>
        public static DataSet GetFilteredIdeas(EntityResourceSearch resourceSearch)
        {
            // Both flags are taken from configuration, where only the value 1 means "on". The
            // object passed in is changed before the query.
            resourceSearch.UseLanguageFilter = CfgVar.USE_LNG_FILTERING == 1;
            resourceSearch.UseLanguageFilterNullAllowed = CfgVar.USE_LNG_FILTERING_NULL_ALLOWED == 1;
            return DalProject.GetFilteredIdeas(resourceSearch);
        }

        /// <summary>
        /// Gets a dataset made of many ideas ids
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="modalityId">The modality identifier.</param>
        public static IEnumerable<int> GetIdeasFromModality(int projectId, int modalityId)
        {
            // ToList runs before the using block disposes the DataSet. A lazy query would read
            // rows after the DataSet is gone.
            using (System.Data.DataSet result = DalProject.GetIdeasFromModality(projectId, modalityId))
            {
                if (galrovex.Utils.IsDataSetValid(result))
                {
                    return result.Tables[0]
                                .AsEnumerable()
                                .Select(row => row.Field<int>("idea_id"))
                                .ToList();
                }
            }

            // An invalid or empty result gives an empty list, never null.
            return new List<int>();
        }

        /// <summary>
        /// Gets the ideas from modality type.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="modalityType">The modality type.</param>
        /// <returns>List of ideas identifier</returns>
        public static IEnumerable<int> GetIdeasFromModalityType(int projectId, int modalityType)
        {
            using (System.Data.DataSet result = DalProject.GetIdeasFromModalityType(projectId, modalityType))
            {
                // The ids are materialised here for the same reason as in GetIdeasFromModality.
                if (galrovex.Utils.IsDataSetValid(result))
                {
                    return result.Tables[0]
                                .AsEnumerable()
                                .Select(row => row.Field<int>("idea_id"))
                                .ToList();
                }
            }

            return new List<int>();
        }

        /// <summary>
        /// Gets the root template tree.
        /// </summary>
        /// <param name="pUsedOnly">if set to <c>true</c> only root planification templates which have at least one message attached or which have at least one child (even recursive) with at least one message attached.</param>
        /// <param name="pLng">The language.</param>
        /// <param name="projectId">The project id.</param>
        /// <returns>All the root planification.</returns>
        public static List<EntityEmpTemplate> GetRootTemplateTree(bool pUsedOnly, string pLng, int projectId)
        {
            Mapper<EntityEmpTemplate> mapper = new Mapper<EntityEmpTemplate>();
            DataSet ds = DalProject.GetRootTemplateTree(pUsedOnly, pLng, projectId);
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Gets all authors of ideas who many exist in the current DB.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <returns>
        /// MemberPublicWeb instances
        /// </returns>
        public static List<EntityAuthors> GetAuthors(int projectId)
        {
            Mapper<EntityAuthors> mapper = new Mapper<EntityAuthors>();
            // An author filter of 0 is always passed.
            DataSet ds = DalProject.GetAuthors(0, projectId);
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Get members by the project identifier and the extended properties.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="extendedPropertieKey">The extended properties key.</param>
        /// <param name="extendedPropertieValue">The extended properties value.</param>
        /// <param name="pRowCount">The row count.</param>
        /// <returns>List of members identifier.</returns>
        public static IEnumerable<int> GetMembersIdsByExtendedProperties(int projectId, string extendedPropertieKey, string extendedPropertieValue, int pRowCount = 0)
        {
            // The ids come straight from the DAL, without removing duplicates.
            return DalProject.GetMembersByExtendedProperties(pRowCount, projectId, extendedPropertieKey, extendedPropertieValue).Tables[0]
                            .AsEnumerable()
                            .Select(row => row.Field<int>("pm_id"));
        }

        /// <summary>
        /// Gets all by permission.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="objectPermission">The object permission.</param>
        /// <param name="action">The action.</param>
        /// <returns>All the members ids by permission</returns>
        public static IEnumerable<int> GetAllByPermission(int projectId, string objectPermission, string action)
        {
            // Only pm_id is read, so the DAL result has to expose that column as an int.
            return DalProject.GetAllByPermission(projectId, objectPermission, action)
                            .Tables[0]
                            .AsEnumerable()
                            .Select(row => row.Field<int>("pm_id"));
        }

        /// <summary>
        /// Executes the SQL Request for DS.
        /// </summary>
        /// <param name="sql">the request statement to be executed</param>
        /// <returns>Dataset containing the records reurned by the sql dataquery</returns>
        public static DataSet ExecuteSqlRequestForDS(string sql)
        {
            return DalProject.ExecuteSqlRequestForDS(sql);
        }

        /// <summary>
        /// Updates the project member state (activated = true, deactivated = false)
        /// </summary>
        /// <param name="ProjectMemberId">The project member id.</param>
        /// <param name="ProjectId">The project id.</param>
        /// <param name="State">The state of the member (true = activated,  false = deactivated).</param>
        public static void ProjectUpdateMemberState(int ProjectMemberId, int ProjectId, bool State)
        {
            DalProject.ProjectUpdateMemberState(ProjectMemberId, ProjectId, State);
        }

        /// <summary>
        /// Gets the member organizations.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <returns>The list of the organizations of the given project</returns>
        public static IEnumerable<EntityOrganization> GetOrganisations(int projectId)
        {
            var mapper = new Mapper<EntityOrganization>();
            var ds = DalProject.GetOrganisations(projectId);
            return ServicesOrganisation.MapDelegates(mapper.MapList(ds));
        }

        #endregion
    }
}
