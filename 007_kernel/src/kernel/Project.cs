/*
 * Loads one project by id through a cache and exposes it as properties, plus many per-project
 * queries that pass ProjectId to Dal.Project.DalProject and return its DataSets. Load fills the
 * fields from row 0 of the "Result" table and derives the index and storage paths from the id.
 * Most instance methods therefore assume Load has already run, through the int constructor,
 * GetByDomain or Create. Changes are saved through Update, except Logo and Css, whose setters
 * write at once. The owner, digest and templates are built on demand from stored ids. The export
 * and feed methods walk ideas, messages and members to build HTML, XML and RSS output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;

namespace kernel
{
    /// <summary>
    /// Extends Entities.EntityProject; of the base members, only Kind is used here, and Load sets
    /// it from the row's kind column.
    /// </summary>
    public class Project : Entities.EntityProject
    {
        /// <summary>
        /// _sLogo and _sCss back Logo and Css. _sLuceneIndexPath is set by Load to
        /// LUCENE_INDEX_PATH + "tipi_" + id + "\", so project 12 gets "tipi_12\". It stays null on
        /// an instance that was never loaded.
        /// </summary>
        private string _sLogo, _sCss, _sLuceneIndexPath;
        /// <summary>
        /// Cache for Owner, filled from OwnerId on the first read and kept for the life of the
        /// instance.
        /// </summary>
        private Member _oOwner;
        /// <summary>
        /// Holds the last object built by the Digest getter; the getter replaces it on every read
        /// while DigestId is positive.
        /// </summary>
        private Digest _oDigest;
        /// <summary>
        /// Hold the last templates built by the two template getters, which replace them on every
        /// read while the matching id is positive.
        /// </summary>
        private EmailTemplate _oInvitationEmailTemplate, _oDigestEmailTemplate;
        /// <summary>
        /// _bHasCategoryDone records that HasCategory has already queried the category tree, so
        /// that query runs at most once per instance and _bHasCategory keeps its answer.
        /// </summary>
        private bool _bHasCategory, _bHasCategoryDone;

        /// <summary>
        /// Key passed to nearly every DAL call below. Load sets it before anything else, so even a
        /// load that finds nothing leaves it equal to the requested id.
        /// </summary>
        public int ProjectId { get; set; }
        public string Domain { get; set; }
        public int OwnerId { get; set; }
        public int OwnerPMId { get; set; }
        public int DigestId { get; set; }
        public string Title { get; set; }
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
        /// <summary>
        /// Assigning Logo writes the new value to the database at once through UpdateLogo, using
        /// the current ProjectId. Update does not send the logo, so this setter is what persists
        /// it.
        /// </summary>
        public string Logo
        {
            get
            {
                return _sLogo;
            }
            set
            {
                _sLogo = value;
                UpdateLogo();
            }
        }
        /// <summary>
        /// Same immediate write as Logo, through UpdateCss; Update does not send Css either.
        /// </summary>
        public string Css
        {
            get
            {
                return _sCss;
            }
            set
            {
                _sCss = value;
                UpdateCss();
            }
        }
        /// <summary>
        /// Load sets this to DOC_STORAGE_PATH + "tipi_" + id + "\". Create replaces it with
        /// CfgUtils.GetMainStorageLocation() and saves that through Update.
        /// </summary>
        public string StorageLocation { get; set; }
        /// <summary>
        /// Reading this property builds the index whenever its directory is absent.
        /// Directory.Exists returns false for a null path, so on an unloaded instance every read
        /// calls CreateLuceneIndex. SearchIdeas reads the field rather than this property, so
        /// searching never starts a build.
        /// </summary>
        public string LuceneIndexPath
        {
            get
            {
                if (!System.IO.Directory.Exists(_sLuceneIndexPath))
                {
                    CreateLuceneIndex();
                }

                return _sLuceneIndexPath;
            }
        }
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// Built once from OwnerId on the first read; a later change to OwnerId does not replace
        /// the cached Member.
        /// </summary>
        public Member Owner
        {
            get
            {
                if (_oOwner == null)
                {
                    _oOwner = new Member(OwnerId);
                }

                return _oOwner;
            }
        }
        public string TwitterAccount { get; set; }
        public string TwitterOAuthToken { get; set; }
        public string TwitterOAuthTokenSecret { get; set; }
        public string TwitterOAuthVerifier { get; set; }
        public bool NotifyByEmail { get; set; }
        public string IncomingEmail { get; set; }
        public bool EnableRssFeed { get; set; }
        public string SyndFeedKey { get; set; }
        /// <summary>
        /// Every read with DigestId above zero constructs a new Digest from the id, so two reads
        /// give two objects. With DigestId at zero or below, it returns the previously built
        /// object, or null if none was built.
        /// </summary>
        public Digest Digest
        {
            get
            {
                if (DigestId > 0)
                {
                    _oDigest = new Digest(DigestId);
                }

                return _oDigest;
            }
        }
        public int InvitationEmailTemplateId { get; set; }
        public int DigestEmailTemplateId { get; set; }
        /// <summary>
        /// Same rule as Digest: a fresh EmailTemplate on each read while InvitationEmailTemplateId
        /// is positive, otherwise the last one built or null. SendInvitations reads it only after
        /// checking that the id is positive.
        /// </summary>
        public EmailTemplate InvitationEmailTemplate
        {
            get
            {
                if (InvitationEmailTemplateId > 0)
                {
                    _oInvitationEmailTemplate = new EmailTemplate(InvitationEmailTemplateId);
                }

                return _oInvitationEmailTemplate;
            }
        }
        /// <summary>
        /// Same pattern for the digest template, keyed by DigestEmailTemplateId.
        /// </summary>
        public EmailTemplate DigestEmailTemplate
        {
            get
            {
                if (DigestEmailTemplateId > 0)
                {
                    _oDigestEmailTemplate = new EmailTemplate(DigestEmailTemplateId);
                }

                return _oDigestEmailTemplate;
            }
        }
        public bool AllowAttachmentPreview { get; set; }
        /// <summary>
        /// Answers whether the category tree, queried from id 0 in the default language, has any
        /// row. The answer is cached per instance, so categories added later are not seen by the
        /// same object. The table is looked up as "result", while Load uses "Result".
        /// DataTableCollection falls back to a case-insensitive match when only one table matches,
        /// so both names reach the same table.
        /// </summary>
        public bool HasCategory
        {
            get
            {
                if (!_bHasCategoryDone)
                {
                    DataSet oDsCategories = GetCategoryTree();
                    _bHasCategory = oDsCategories.Tables["result"].Rows.Count > 0;
                    _bHasCategoryDone = true;
                }

                return _bHasCategory;
            }
        }
        public bool HasGuestAccess { get; set; }
        public bool HasAgreement { get; set; }

        /// <summary>
        /// Leaves ProjectId at 0 and every other property at its default; nothing is read from the
        /// database.
        /// </summary>
        public Project()
        {
            //hack for serializer (ajax use)
        }

        /// <summary>
        /// Loads the project at once; the return value of Load is not used.
        /// </summary>
        public Project(int pProjectId)
        {
            Load(pProjectId);
        }

        /// <summary>
        /// Fills this instance from row 0 of the "Result" table and returns 1 in every case, so the
        /// return value never signals a missing project. When the data set is not valid, only
        /// ProjectId changes. All other properties keep their prior values, including values from
        /// an earlier load of another id.
        /// </summary>
        public int Load(int pProjectId)
        {
            ProjectId = pProjectId;

            // The cache key joins the project id with ENC_TWITTER_PASSWORD_PHRASE, which the DAL
            // load also receives, so each phrase has its own key. The lambda gives the DAL load to
            // the cache manager instead of calling it here.
            DataSet oDsInfo = galrovex.CacheManager<DataSet>.Get(
                $"CachedProjectGetInfo_{pProjectId}_{CfgVar.ENC_TWITTER_PASSWORD_PHRASE}",
                () => Dal.Project.DalProject.Load(pProjectId, CfgVar.ENC_TWITTER_PASSWORD_PHRASE),
                5, false);

            // IsDataSetValid decides whether the row is read at all; every lookup below indexes
            // Rows[0] directly.
            if (galrovex.Utils.IsDataSetValid(oDsInfo))
            {
                // Nullable numeric, boolean and date columns are checked against DBNull before
                // parsing. DBNull.ToString() gives an empty string, which int.Parse, bool.Parse
                // and DateTime.Parse would reject. When the column is null, the property keeps its
                // previous value.
                if (oDsInfo.Tables["Result"].Rows[0]["owner_id"] != DBNull.Value)
                {
                    OwnerId = int.Parse(oDsInfo.Tables["Result"].Rows[0]["owner_id"].ToString());
                }

                Title = (string)galrovex.Utils.Nvl(oDsInfo.Tables["Result"].Rows[0]["title"], "");
                ShortDescription = (string)galrovex.Utils.Nvl(oDsInfo.Tables["Result"].Rows[0]["short_description"], "");
                LongDescription = (string)galrovex.Utils.Nvl(oDsInfo.Tables["Result"].Rows[0]["long_description"], "");
                // Logo and Css are filled through their fields, not their setters, so loading does
                // not call UpdateLogo and UpdateCss and write the values straight back.
                _sLogo = (string)galrovex.Utils.Nvl(oDsInfo.Tables["Result"].Rows[0]["logo"], "");
                _sCss = (string)galrovex.Utils.Nvl(oDsInfo.Tables["Result"].Rows[0]["css"], "");
                if (oDsInfo.Tables["Result"].Rows[0]["digest_id"] != DBNull.Value)
                {
                    DigestId = int.Parse(oDsInfo.Tables["Result"].Rows[0]["digest_id"].ToString());
                }
                if (oDsInfo.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                {
                    // DateTime.Parse reads the column's text form using the current culture.
                    CreationDate = DateTime.Parse(oDsInfo.Tables["Result"].Rows[0]["cdate"].ToString());
                }
                TwitterAccount = (string)galrovex.Utils.Nvl(oDsInfo.Tables["Result"].Rows[0]["twitteraccount"], "");
                TwitterOAuthToken = (string)galrovex.Utils.Nvl(oDsInfo.Tables["Result"].Rows[0]["twitteroauthtoken"], "");
                TwitterOAuthTokenSecret = (string)galrovex.Utils.Nvl(oDsInfo.Tables["Result"].Rows[0]["twitteroauthtokensecret"], "");
                TwitterOAuthVerifier = (string)galrovex.Utils.Nvl(oDsInfo.Tables["Result"].Rows[0]["twitteroauthverifier"], "");
                if (oDsInfo.Tables["Result"].Rows[0]["emailnotification"] != DBNull.Value)
                {
                    NotifyByEmail = bool.Parse(oDsInfo.Tables["Result"].Rows[0]["emailnotification"].ToString());
                }
                if (oDsInfo.Tables["Result"].Rows[0]["incomingemail"] != DBNull.Value)
                {
                    // IncomingEmail and SyndFeedKey are cast directly to string, so the column
                    // must hold text; any other type throws InvalidCastException.
                    IncomingEmail = (string)oDsInfo.Tables["Result"].Rows[0]["incomingemail"];
                }
                if (oDsInfo.Tables["Result"].Rows[0]["rssfeed"] != DBNull.Value)
                {
                    EnableRssFeed = bool.Parse(oDsInfo.Tables["Result"].Rows[0]["rssfeed"].ToString());
                }
                if (oDsInfo.Tables["Result"].Rows[0]["syndfeedkey"] != DBNull.Value)
                {
                    SyndFeedKey = (string)oDsInfo.Tables["Result"].Rows[0]["syndfeedkey"];
                }
                if (oDsInfo.Tables["Result"].Rows[0]["invitationEmailTemplate"] != DBNull.Value)
                {
                    this.InvitationEmailTemplateId = int.Parse(oDsInfo.Tables["Result"].Rows[0]["invitationEmailTemplate"].ToString());
                }
                if (oDsInfo.Tables["Result"].Rows[0]["digestEmailTemplate"] != DBNull.Value)
                {
                    DigestEmailTemplateId = int.Parse(oDsInfo.Tables["Result"].Rows[0]["digestEmailTemplate"].ToString());
                }
                if (oDsInfo.Tables["Result"].Rows[0]["guestaccess"] != DBNull.Value)
                {
                    this.HasGuestAccess = bool.Parse(oDsInfo.Tables["Result"].Rows[0]["guestaccess"].ToString());
                }
                if (oDsInfo.Tables["Result"].Rows[0]["agreement"] != DBNull.Value)
                {
                    this.HasAgreement = bool.Parse(oDsInfo.Tables["Result"].Rows[0]["agreement"].ToString());
                }
                if (oDsInfo.Tables["Result"].Rows[0]["domain"] != DBNull.Value)
                {
                    Domain = oDsInfo.Tables["Result"].Rows[0]["domain"].ToString();
                }
                // DBNull.ToString() gives an empty string, so this one check skips both null and
                // empty values. Convert.ToInt32 then turns the text into the enum value.
                if (!string.IsNullOrEmpty(oDsInfo.Tables["Result"].Rows[0]["kind"].ToString()))
                {
                    base.Kind = (Enums.ProjectKind)Convert.ToInt32(oDsInfo.Tables["Result"].Rows[0]["kind"].ToString());
                }

                // For project 12 these become LUCENE_INDEX_PATH + "tipi_12\" and DOC_STORAGE_PATH
                // + "tipi_12\", with the trailing backslash stored as part of the path.
                _sLuceneIndexPath = CfgVar.LUCENE_INDEX_PATH + "tipi_" + pProjectId.ToString() + @"\";
                StorageLocation = CfgVar.DOC_STORAGE_PATH + "tipi_" + pProjectId.ToString() + @"\";

                // AllowAttachmentPreview is not read from the row; a successful load always sets
                // it to true.
                AllowAttachmentPreview = true;
            }

            return 1;
        }

        /// <summary>
        /// Finds the project id for a domain and, when found, reloads this instance through Load
        /// and returns that id. When the lookup gives no valid data set, it returns -1 and leaves
        /// the instance untouched.
        /// </summary>
        public int GetByDomain(string domain)
        {
            int intResult = -1;
            // LoadByDomain goes straight to the DAL and does not use the cache that Load uses.
            DataSet oDsInfo = Dal.Project.DalProject.LoadByDomain(domain, CfgVar.ENC_TWITTER_PASSWORD_PHRASE);

            if (galrovex.Utils.IsDataSetValid(oDsInfo))
            {
                // project_id is read from the first table by position, whatever that table is
                // named.
                intResult = Convert.ToInt32(oDsInfo.Tables[0].Rows[0]["project_id"]);
                this.Load(intResult);
            }

            return intResult;
        }

        /// <summary>
        /// Creates a project row and returns its new id, or -1 for a blank title; a non-positive
        /// DAL result is returned unchanged. Title and pShortDescription must be non-null, because
        /// Trim is called on both before any check. For a positive id, the instance is loaded, then
        /// the short description, storage location and a generated incoming address are set and
        /// saved with Update.
        /// </summary>
        public int Create(int pOwnerId, string title, string pShortDescription = "")
        {
            var success = 1;
            // The trimmed copy is kept because Load, called below, overwrites ShortDescription
            // with what the DAL stored from the untrimmed pShortDescription. Assigning the copy
            // afterwards makes Update save the trimmed text.
            var saveShortDescription = pShortDescription.Trim();

            if (title.Trim() == "")
                success = -1; // no title

            if (success > 0)
            {
                success = Dal.Project.DalProject.Create(pOwnerId, title.Trim(), pShortDescription);
                if (success > 0)
                {
                    Load(success);
                    ShortDescription = saveShortDescription;
                    StorageLocation = CfgUtils.GetMainStorageLocation();

                    // Builds id + "." + salt + "@" + POP3_CATCHALL_EXTENSION, turning '+' into
                    // '-', '/' into '2' and '=' into 'Z', then lowercases the whole string. For
                    // project 42 and a salt of "aB+/=", the result is "42.ab-2z@" followed by the
                    // extension in lower case.
                    IncomingEmail = (success + "." + galrovex.Utils.GetSalt(5).Replace("+", "-").Replace("/", "2").Replace("=", "Z") + "@" + CfgVar.POP3_CATCHALL_EXTENSION).ToLower();

                    // Update sends every field it carries, so the values Load read back are
                    // written again along with the three set just above.
                    Update();
                }
            }
            // Runs after both the success and the failure paths. Exceptions inside it are
            // swallowed, so it cannot change the value returned.
            CreateLuceneIndex();

            return success;
        }

        /// <summary>
        /// Returns the DAL's result for deleting the row with this ProjectId; the instance's
        /// properties are left as they were.
        /// </summary>
        public bool Drop()
        {
            return Dal.Project.DalProject.Drop(ProjectId);
        }

        /// <summary>
        /// Sends the editable fields plus ProjectId to the DAL and returns its result. Logo, Css,
        /// Domain, Kind, DigestId, OwnerId, CreationDate and SyndFeedKey are not among the values
        /// sent.
        /// </summary>
        public int Update()
        {
            return Dal.Project.DalProject.Update(Title, ShortDescription, LongDescription, StorageLocation, TwitterAccount, TwitterOAuthToken, TwitterOAuthTokenSecret, TwitterOAuthVerifier, NotifyByEmail, IncomingEmail, EnableRssFeed, this.InvitationEmailTemplateId, this.DigestEmailTemplateId, this.HasGuestAccess, this.HasAgreement, ProjectId);
        }

        /// <summary>
        /// Private and reached only from the Logo setter, so it always writes the value just
        /// assigned.
        /// </summary>
        private int UpdateLogo()
        {
            return Dal.Project.DalProject.UpdateLogo(_sLogo, ProjectId);
        }

        private int UpdateCss()
        {
            return Dal.Project.DalProject.UpdateCss(_sCss, ProjectId);
        }

        /// <summary>
        /// Adds the member and, only when pRole is non-empty, applies that role in a second DAL
        /// call. The method returns the result of the add; the outcome of the role call is not
        /// reported.
        /// </summary>
        public int AddMember(int pMemberId, string pRole = "")
        {
            int intResult = Dal.Project.DalProject.ProjectAddMember(pMemberId, ProjectId);
            if (!string.IsNullOrEmpty(pRole))
                Dal.Project.DalProject.ProjectMemberApplyRole(pMemberId, pRole, this.ProjectId);
            return intResult;
        }

        public DataSet GetWidgets()
        {
            return Dal.Project.DalProject.GetWidgets(ProjectId);
        }
        public DataSet GetWidgets2()
        {
            return Dal.Project.DalProject.GetWidgets2(ProjectId);
        }

        /// <summary>
        /// The export methods call this with no argument and read pm_id from its "Result" table.
        /// </summary>
        public DataSet GetMembers(int pRowCount = 0)
        {
            return Dal.Project.DalProject.GetMembers(pRowCount, ProjectId);
        }

        public DataSet GetOnlineMembers()
        {
            return Dal.Project.DalProject.GetOnlineMembers(ProjectId);
        }

        public DataSet GetMessages(int pRowCount = 0)
        {
            return Dal.Project.DalProject.GetMessages(pRowCount, ProjectId);
        }

        /// <summary>
        /// The shorter GetArticles overloads end here. GetArticles(lng, allowNull) uses a row count
        /// of 0 and no highlight filter. GetArticles(rowCount) uses string.Empty as the language,
        /// with null languages allowed.
        /// </summary>
        public DataSet GetArticles(string pLng, bool pAllowNullLng, int pRowCount, bool pHighlighted)
        {
            return Dal.Project.DalProject.GetArticles(pLng, pAllowNullLng, pRowCount, pHighlighted, ProjectId);
        }

        public DataSet GetArticles(string pLng, bool pAllowNullLng)
        {
            return GetArticles(pLng, pAllowNullLng, 0, false);
        }

        public DataSet GetArticles(int pRowCount = 0)
        {
            return GetArticles(string.Empty, true, pRowCount, false);
        }

        /// <summary>
        /// GetArticlesFromCat(cat, rowCount) passes null rather than string.Empty as the language,
        /// unlike GetArticles(rowCount). The overload taking two bools fixes the row count at 0.
        /// </summary>
        public DataSet GetArticlesFromCat(int pCategoryId, string pLng, bool pAllowNullLng, int pRowCount = 0, bool pHighlighted = false)
        {
            return Dal.Project.DalProject.GetArticlesFromCat(pCategoryId, pLng, pAllowNullLng, pRowCount, pHighlighted, ProjectId);
        }

        public DataSet GetArticlesFromCat(int pCategoryId, string pLng, bool pAllowNullLng, bool pHighlighted)
        {
            return GetArticlesFromCat(pCategoryId, pLng, pAllowNullLng, 0, pHighlighted);
        }

        public DataSet GetArticlesFromCat(int pCategoryId, int pRowCount = 0)
        {
            return GetArticlesFromCat(pCategoryId, null, true, pRowCount, false);
        }

        /// <summary>
        /// The tag overloads mirror the category ones: the short form passes a null language,
        /// allows null languages and sets no highlight filter.
        /// </summary>
        public DataSet GetArticlesFromTag(int pTagId, string pLng, bool pAllowNullLng, int pRowCount = 0, bool pHighlighted = false)
        {
            return Dal.Project.DalProject.GetArticlesFromTag(pTagId, pLng, pAllowNullLng, pRowCount, pHighlighted, ProjectId);
        }

        public DataSet GetArticlesFromTag(int pTagId, string pLng, bool pAllowNullLng, bool pHighlighted)
        {
            return GetArticlesFromTag(pTagId, pLng, pAllowNullLng, 0, pHighlighted);
        }

        public DataSet GetArticlesFromTag(int pTagId, int pRowCount = 0)
        {
            return GetArticlesFromTag(pTagId, null, true, pRowCount);
        }

        /// <summary>
        /// Casts messageType to int for the DAL and passes every other argument unchanged,
        /// including the defaults.
        /// </summary>
        public DataSet GetEvents(string pYyyyMM, int pRowCount = 0, bool ignorePeriod = false, Enums.MessageType messageType = Enums.MessageType.Generic, DateTime? beginDate = null, DateTime? endDate = null, string userType = null, int pMemberId = -10)
        {
            return Dal.Project.DalProject.GetEvents(ProjectId, pYyyyMM, pRowCount, ignorePeriod, (int)messageType, beginDate, endDate, userType, pMemberId);
        }

        public DataSet GetEvents(int pRowCount = 0)
        {
            // Uses the local clock's four-digit year followed by a two-digit month, so the seventh
            // month gives the year followed by "07".
            String yyyyMM = DateTime.Now.ToString("yyyyMM");

            return GetEvents(yyyyMM, pRowCount);
        }

        /// <summary>
        /// Non-system tags are lowercased and every tag is trimmed before the DAL call; system tags
        /// keep their case. Null or empty input returns null without touching the database. A tag
        /// of only spaces passes the check and reaches the DAL as an empty string. For "  Green ",
        /// the DAL receives "green".
        /// </summary>
        public DataSet AddTag(string tag, bool pIsSystem = false)
        {
            if (!string.IsNullOrEmpty(tag))
            {
                if (!pIsSystem)
                {
                    tag = tag.ToLower();
                }
                return Dal.Project.DalProject.AddTag(tag.Trim(), pIsSystem, ProjectId);
            }
            return null;
        }

        public DataSet GetDocuments(int pRowCount = 0)
        {
            return Dal.Project.DalProject.GetDocuments(pRowCount, ProjectId);
        }

        public DataSet GetResources(int pRowCount = 0)
        {
            return Dal.Project.DalProject.GetResources(pRowCount, ProjectId);
        }

        public DataSet GetTags(bool pOrderByWeight = true, int pRowCount = 0)
        {
            return Dal.Project.DalProject.GetTags(pOrderByWeight, pRowCount, ProjectId);
        }

        public DataSet GetTags(int pRowCount)
        {
            return GetTags(true, pRowCount);
        }

        /// <summary>
        /// Unlike most getters here, maps the DAL rows into SysTag objects through the generic
        /// Mapper instead of returning the DataSet.
        /// </summary>
        public List<SysTag> GetSystemTags(string pLng = "", int pRowCount = 0)
        {
            DataSet dsRes = Dal.Project.DalProject.GetSystemTags(pLng, pRowCount, this.ProjectId);
            kernel.Mapping.Mapper<SysTag> tagMapper = new kernel.Mapping.Mapper<SysTag>();
            return tagMapper.MapList(dsRes);
        }

        /// <summary>
        /// Normalises the area to one of three values: "Idea" becomes "idea", "ARTICLE" becomes
        /// "article", and anything else, including "", becomes "all". pArea must not be null,
        /// because ToLower is called on it.
        /// </summary>
        public DataSet GetUsedSystemTags(string pArea = "all", int pRowCount = 0)
        {
            String area = pArea.ToLower();
            if ((area != "idea") && (area != "article"))
                area = "all";

            return Dal.Project.DalProject.GetUsedSystemTags(area, pRowCount, ProjectId);
        }

        /// <summary>
        /// A call with a single int picks this overload, because an int cannot bind to the string
        /// pArea of the other.
        /// </summary>
        public DataSet GetUsedSystemTags(int pRowCount = 0)
        {
            return GetUsedSystemTags("all", pRowCount);
        }

        public DataSet GetStreamThemes(string pLng = "", int pRowCount = 0)
        {
            return Dal.Project.DalProject.GetStreamThemes(pLng, pRowCount, ProjectId);
        }

        /// <summary>
        /// Returns the DAL's new theme id, or -1 for a blank or whitespace-only name. A null name
        /// throws on Trim.
        /// </summary>
        public int AddStreamTheme(string streamTheme)
        {
            if (!string.IsNullOrEmpty(streamTheme.Trim()))
            {
                int newStreamThemeId = Dal.Project.DalProject.AddStreamTheme(streamTheme.Trim(), ProjectId);
                return newStreamThemeId;
            }
            return -1;
        }

        /// <summary>
        /// A null or empty list falls back to the project's tags ordered by weight, and only that
        /// path uses pRowCount. Otherwise the count sent is the number of comma-separated entries
        /// as Split sees them. "a,b,c" gives 3, and "a,,b" also gives 3 because empty entries are
        /// kept.
        /// </summary>
        public DataSet GetRelatedTags(string pTagList, int pRowCount = 0)
        {
            if (pTagList == null || pTagList == "")
            {
                return GetTags(pRowCount);
            }

            int tagCount = pTagList.Split(',').Length;

            return Dal.Project.DalProject.GetRelatedTags(pTagList, tagCount);
        }

        public DataSet GetRelatedTags(int pRowCount)
        {
            return GetTags(pRowCount);
        }

        public DataSet GetRelatedTags()
        {
            return GetTags();
        }

        /// <summary>
        /// Passes the configured IDEA_TAG_PROPOSE_SORTBYWEIGHT flag along with the typed
        /// characters. The parameterless overload below ignores typing and returns the full
        /// weighted tag list.
        /// </summary>
        public DataSet ProposeTags(string pTypedChars, string pLng = "")
        {
            return Dal.Project.DalProject.ProposeTags(pTypedChars, pLng, ProjectId, CfgVar.IDEA_TAG_PROPOSE_SORTBYWEIGHT);
        }

        public DataSet ProposeTags()
        {
            return GetTags();
        }

        /// <summary>
        /// Mirrors GetRelatedTags: with no list, it becomes a plain proposal for the typed
        /// characters in the default language. Otherwise the entries are counted by splitting on
        /// commas.
        /// </summary>
        public DataSet ProposeRelatedTags(string pTypedChars, string pTagList)
        {
            if (pTagList == null || pTagList == "")
            {
                return ProposeTags(pTypedChars);
            }

            int tagCount = pTagList.Split(',').Length;

            return Dal.Project.DalProject.ProposeRelatedTags(pTypedChars, pTagList, tagCount);
        }

        public DataSet ProposeRelatedTags(string pTypedChars)
        {
            return ProposeTags(pTypedChars);
        }

        /// <summary>
        /// Category id 0 is the starting point used by HasCategory and by the overload that takes
        /// only a language.
        /// </summary>
        public DataSet GetCategoryTree(int pCategoryId = 0, string pLng = "")
        {
            return Dal.Project.DalProject.GetCategoryTree(pCategoryId, pLng, ProjectId);
        }

        public DataSet GetCategoryTree(string pLng)
        {
            return GetCategoryTree(0, pLng);
        }

        public DataSet GetUsedCategoryTree(int pSystemTagId = 0, string pLng = "")
        {
            return Dal.Project.DalProject.GetUsedCategoryTree(pSystemTagId, pLng, ProjectId);
        }

        public DataSet GetUsedCategoryTree(string pLng)
        {
            return GetUsedCategoryTree(0, pLng);
        }

        public DataSet GetUsedCategorySubTree(int pParentCategoryId, string pLng)
        {
            return Dal.Project.DalProject.GetUsedCategorySubTree(pParentCategoryId, pLng, ProjectId);
        }

        public int GetParentCategory(int pCategoryId)
        {
            return Dal.Project.DalProject.GetParentCategory(pCategoryId, ProjectId);
        }

        /// <summary>
        /// The language-only overloads of the root trees fix pUsedOnly at false.
        /// </summary>
        public DataSet GetRootCategoryTree(bool pUsedOnly = false, string pLng = "")
        {
            return Dal.Project.DalProject.GetRootCategoryTree(pUsedOnly, pLng, ProjectId);
        }

        public DataSet GetRootCategoryTree(string pLng)
        {
            return GetRootCategoryTree(false, pLng);
        }

        public DataSet GetNewsLetterTree()
        {
            return Dal.Project.DalProject.GetNewsLetterTree(ProjectId);
        }

        public DataSet GetRootTemplateTree(bool pUsedOnly = false, string pLng = "")
        {
            return Dal.Project.DalProject.GetRootTemplateTree(pUsedOnly, pLng, ProjectId);
        }

        public DataSet GetRootTemplateTree(string pLng)
        {
            return GetRootTemplateTree(false, pLng);
        }

        public DataSet GetRootPlannificationTree()
        {
            return Dal.Project.DalProject.GetRootPlannificationTree(ProjectId);
        }

        public DataSet GetRootActionTree(bool pUsedOnly = false, string pLng = "")
        {
            return Dal.Project.DalProject.GetRootActionTree(pUsedOnly, pLng, ProjectId);
        }

        public DataSet GetRootActionTree(string pLng)
        {
            return GetRootActionTree(false, pLng);
        }

        public DataSet GetRootStreamMessagesTree(string pTheme)
        {
            return Dal.Project.DalProject.GetRootStreamMessagesTree(pTheme, ProjectId);
        }

        public DataSet GetRootStreamMessagesTreeLatest(int pMessageId, string pTheme)
        {
            return Dal.Project.DalProject.GetRootStreamMessagesTreeLatest(pMessageId, pTheme,ProjectId);
        }

        public DataSet GetStreamMessageThemeList(string pLng)
        {
            return Dal.Project.DalProject.GetStreamMessageThemeList(pLng, ProjectId);
        }

        /// <summary>
        /// Returns a single int for the statistic named by pStat.
        /// </summary>
        public int GetStats(string pStat)
        {
            return Dal.Project.DalProject.GetStats(pStat, ProjectId);
        }

        /// <summary>
        /// Main idea query. The export methods use GetIdeas() and read idea_id from its "Result"
        /// table.
        /// </summary>
        public DataSet GetIdeas(string pLng, bool pAllowNullLng, string pSortKind, int pRowCount = 0, bool pHighlighted = false)
        {
            return Dal.Project.DalProject.GetIdeas(pLng, pAllowNullLng, pSortKind, pRowCount, ProjectId, pHighlighted);
        }

        /// <summary>
        /// GetIdeas() resolves here and sends sort kind "default", with null languages allowed. A
        /// call with one string picks GetIdeas(string) below, which C# prefers because it needs no
        /// defaulted parameter. That overload also ends here, with a row count of 0.
        /// </summary>
        public DataSet GetIdeas(string pSortKind = "default", int pRowCount = 0)
        {
            return GetIdeas(null, true, pSortKind, pRowCount);
        }

        public DataSet GetIdeas(string pSortKind)
        {
            return GetIdeas(pSortKind, 0);
        }

        public DataSet GetIdeasForSelection()
        {
            return Dal.Project.DalProject.GetIdeasForSelection(ProjectId);
        }

        public DataSet GetPlannificationsForDuplication()
        {
            return Dal.Project.DalProject.GetPlannificationsForDuplication(ProjectId);
        }

        public DataSet GetIdeasFromCat(int pCategoryId, string pLng, bool pAllowNullLng, string pSortKind, int pRowCount = 0)
        {
            return Dal.Project.DalProject.GetIdeasFromCat(pCategoryId, pLng, pAllowNullLng, pSortKind, pRowCount, ProjectId);
        }

        public DataSet GetIdeasFromCat(int pCategoryId, string pSortKind = "default", int pRowCount = 0)
        {
            return GetIdeasFromCat(pCategoryId, null, true, pSortKind, pRowCount);
        }

        public DataSet GetHighlighedIdeas(int pCategoryId = 0, string pLng = null, bool pAllowNullLng = true, int pRowCount = 0)
        {
            return Dal.Project.DalProject.GetHighlighedIdeas(pCategoryId, pLng, pAllowNullLng, pRowCount, ProjectId);
        }

        /// <summary>
        /// Adds the configured switches USE_LNG_FILTERING and USE_LNG_FILTERING_NULL_ALLOWED to the
        /// caller's filters. The shorter overloads pass an empty category and leave the later
        /// filters at their defaults.
        /// </summary>
        public DataSet GetFilteredIdeas(string pTagList, string pCategory, int pAuthorId, string pStatus, bool pFav, int pPmId, int pRowCount, bool pHighlighted = false, string pExtProp = "", string pExtPropValue = "", string pLng = "", bool ignoreUnpublished = false)
        {
            return Dal.Project.DalProject.GetFilteredIdeas(pTagList, pCategory, pAuthorId, pStatus, pFav, pPmId, pRowCount, pHighlighted, pExtProp, pExtPropValue, pLng, CfgVar.USE_LNG_FILTERING, CfgVar.USE_LNG_FILTERING_NULL_ALLOWED, ProjectId, ignoreUnpublished);
        }

        public DataSet GetFilteredIdeas(string pTagList, int pAuthorId, string pStatus = "", bool pFav = false, int pPmId = 0, int pRowCount = 0)
        {
            return GetFilteredIdeas(pTagList, "", pAuthorId, pStatus, pFav, pPmId, pRowCount);
        }

        /// <summary>
        /// GetFilteredIdeas(string.Empty, pAuthorId) binds to the overload taking a tag list and an
        /// author id, so only the author filter is set.
        /// </summary>
        public DataSet GetFilteredIdeas(int pAuthorId)
        {
            return GetFilteredIdeas(string.Empty, pAuthorId);
        }

        /// <summary>
        /// With no arguments this is the same as GetIdeas(), not a filtered query.
        /// </summary>
        public DataSet GetFilteredIdeas()
        {
            return GetIdeas();
        }

        /// <summary>
        /// Special issues are ideas whose extended property "specialissue" equals "true". Every
        /// other filter is left neutral: empty strings, 0 ids and false flags.
        /// </summary>
        public DataSet GetSpecialIssues()
        {
            return GetFilteredIdeas(string.Empty, string.Empty, 0, string.Empty, false, 0, 0, false, "specialissue", "true");
        }

        /// <summary>
        /// Searches the index directory held in _sLuceneIndexPath with the trimmed keywords and
        /// returns a DataTable rather than a DataSet. pKeywords must not be null.
        /// </summary>
        public DataTable SearchIdeas(string pKeywords)
        {
            var searcher = new LuceneSearcher();

            searcher.FilePath = _sLuceneIndexPath;

            return searcher.Search(pKeywords.Trim());
        }

        public DataSet SortFoundIdeas(string pIdeaList, string pSort, string keywords = "")
        {
            return Dal.Project.DalProject.SortFoundIdeas(pIdeaList, pSort, ProjectId, keywords);
        }

        /// <summary>
        /// Indexes this project into _sLuceneIndexPath. Any exception from building the indexer or
        /// from indexing is caught and dropped. Callers such as Create and the LuceneIndexPath
        /// getter therefore carry on whether or not the index was written.
        /// </summary>
        public void CreateLuceneIndex()
        {
            try
            {
                var indexer = new LuceneIndexer();
                indexer.FilePath = _sLuceneIndexPath;

                indexer.IndexProject(ProjectId);
            }
            catch (Exception)
            {
            }
        }

        public DataSet GetAuthors(int pRowCount = 0)
        {
            return Dal.Project.DalProject.GetAuthors(pRowCount, ProjectId);
        }

        /// <summary>
        /// For each address, the DAL records an invitation and returns a key, and only addresses
        /// with a non-empty key get an Email prepared. pEmails must not be null, and a null entry
        /// throws on Trim.
        /// </summary>
        public void SendInvitations(int pSenderId, int pDuration, string pAdditionalContent, string[] pEmails)
        {
            // The sender is loaded once, before the loop, to supply the first and last name for
            // every invitation.
            var sender = new Member(pSenderId);
            var domainName = "";
            var baseDomain = CfgVar.INVITATION_URL;

            // Looks up the default API consumer's domain name. Any failure is swallowed, including
            // an empty result where Rows[0] throws, and domainName stays empty. In that case the
            // link keeps INVITATION_URL unchanged; otherwise CfgVar.DOMAIN inside it is replaced
            // by the consumer's domain.
            try
            {
                var dsDomain = GetDefaultAPIConsumerInfo();
                domainName = dsDomain.Tables["result"].Rows[0]["domainname"].ToString();
            }
            catch (Exception) { }
            if (!String.IsNullOrEmpty(domainName))
                baseDomain = baseDomain.Replace(CfgVar.DOMAIN, domainName);

            // Addresses are trimmed first and blank ones skipped, so an entry of only spaces
            // produces no invitation.
            foreach (string clean_email in pEmails.Select(email => email.Trim()).Where(clean_email => clean_email != ""))
            {
                var pKey = Dal.Project.DalProject.SendInvitations(pSenderId, pDuration, pAdditionalContent, clean_email, ProjectId);

                if (!string.IsNullOrEmpty(pKey))
                {
                    // Builds four semicolon-separated fields: the sender's full name, the
                    // invitation link with the address as e and the key as k, the address again,
                    // and the title. Semicolons in the title become spaces so they cannot add a
                    // fifth field; a title "A;B" ends as "A B".
                    var givenParams = sender.FirstName + " " + sender.LastName + ";" + baseDomain + "?e=" + clean_email + "&k=" + pKey + ";" + clean_email + ";" +
                        Title.Replace(";", " ");

                    // The sender fields are always the configured postmaster address and name.
                    // Subject and body come from the project's invitation template only when
                    // InvitationEmailTemplateId is positive.
                    var email = new Email { FromAddress = CfgVar.POSTMASTER_EMAIL, FromName = CfgVar.POSTMASTER_NAME, To = clean_email };

                    if (this.InvitationEmailTemplateId > 0)
                    {
                        email.Subject = this.InvitationEmailTemplate.Subject;
                        email.Body = this.InvitationEmailTemplate.Content;
                    }
                    email.Parameters = givenParams;
                }
            }
        }

        /// <summary>
        /// Wraps one address in an array, so it gets the same trimming and blank check as a list.
        /// </summary>
        public void SendInvitations(int pSenderId, int pDuration, string pAdditionalContent, string pEmail)
        {
            string[] emails = { pEmail };
            SendInvitations(pSenderId, pDuration, pAdditionalContent, emails);
        }

        public DataSet GetInvitations(string pStatus = "", int pRowCount = 0)
        {
            return Dal.Project.DalProject.GetInvitations(pStatus, pRowCount, ProjectId);
        }

        /// <summary>
        /// The id list is passed through as one string; null or empty input makes no DAL call.
        /// </summary>
        public void DeleteInvitations(string pInvitationIdList)
        {
            if (!string.IsNullOrEmpty(pInvitationIdList))
            {
                Dal.Project.DalProject.DeleteInvitations(pInvitationIdList);
            }
        }

        public DataSet GetInvitationStats()
        {
            return Dal.Project.DalProject.GetInvitationStats(ProjectId);
        }

        public void AddDefaultPermission()
        {
            Dal.Project.DalProject.AddDefaultPermission(ProjectId);
        }

        /// <summary>
        /// Default permissions are keyed by an object name and an action name. This getter returns
        /// the DAL's int, while SetDefaultPermission stores a bool.
        /// </summary>
        public int GetDefaultPermission(string pObject, string pAction)
        {
            return Dal.Project.DalProject.GetDefaultPermission(pObject, pAction, ProjectId);
        }

        public void SetDefaultPermission(string pObject, string pAction, bool pPermission)
        {
            Dal.Project.DalProject.SetDefaultPermission(pObject, pAction, pPermission, ProjectId);
        }

        /// <summary>
        /// Runs the Twitter notification, then the email one. Each checks its own switch, so
        /// either, both or neither may reach the DAL.
        /// </summary>
        public void AllNotification(string pEvent, int pObjId)
        {
            TwitterNotification(pEvent, pObjId);
            EmailNotification(pEvent, pObjId);
        }

        /// <summary>
        /// Requires both the OAuth token and the verifier to be non-empty; the account and the
        /// token secret are not checked here.
        /// </summary>
        public void TwitterNotification(string pEvent, int pObjId)
        {
            if (!string.IsNullOrEmpty(TwitterOAuthToken) && !string.IsNullOrEmpty(TwitterOAuthVerifier))
                Dal.Project.DalProject.TwitterNotification(pEvent, pObjId, ProjectId);
        }

        /// <summary>
        /// Gated by NotifyByEmail, which Load reads from the emailnotification column.
        /// </summary>
        public void EmailNotification(string pEvent, int pObjId)
        {
            if (NotifyByEmail) Dal.Project.DalProject.EmailNotification(pEvent, pObjId, ProjectId);
        }

        /// <summary>
        /// Builds a complete XHTML page as one string: a fixed head with inline CSS, a contents
        /// list, the challenge block, then sections for ideas, messages and members. Each item
        /// renders itself through its own class's GetHtmlExport. Every row costs one object
        /// constructed by id, and the page is assembled by repeated string concatenation.
        /// </summary>
        public string GetHtmlExport()
        {
            string output = "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\"><html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"en-US\" lang=\"en-US\"><head>\n" +
                "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\n" +
                "<style type=\"text/css\">\n" +
"body,html{font-family:Trebuchet, Verdana, Arial, Helvetica;background-color:#fff;color:#666;font-size:12px;}\n" +
"h1,h2{font-weight:400;color:#000;border-bottom:1px solid #000;}\n" +
"h1{font-size:2.5em;margin:0 0 25px;}\n" +
"h2{font-size:2em;margin:30px 0 0;}\n" +
"h3{font-size:2em;font-weight:400;color:#b00;margin:40px 0 0;}\n" +
"h4{color:#0b0;margin:10px 0 0 25px;}\n" +
".ideaTitle{margin:0;}\n" +
".info{font-size:0.9em;font-style:italic;margin:5px 0;}\n" +
".sdescr{font-weight:700;font-style:italic;border:1px solid;background-color:#ffd;margin:10px 0 20px 25px;padding:5px;}\n" +
".ldescr{margin:10px 0 20px 25px;}\n" +
".idea{margin:40px 0 0 15px;}\n" +
".vote,.view,.com{float:left;text-align:center;border:1px solid #CCC;color:#00f;background-color:#ececec;height:40px;width:50px;margin:0 5px 0 0;padding:10px 0 0;}\n" +
".ideaContent{margin:20px 0 20px 25px;}\n" +
".status{color:#00f;font-size:0.8em;margin:0 0 15px;}\n" +
".tag,.doc{margin:5px 0 0 25px;}\n" +
".comment{border-left:1px solid;background-color:#ececec;margin:10px 0 0 25px;padding:0 0 0 5px;}\n" +
"</style>\n" +
"<title>ideaspace.example export - " + System.DateTime.Now.ToShortDateString() + "</title>\n" +
                "</head>\n" +
                "<body>\n";

            //Challenge
            output += "<h1>ideaspace.example export</h1>\n";

            // The four links point to the a name anchors written before each h2 below; renaming a
            // section means changing both the link and its anchor.
            output += "<ul><li><a href=\"#Challenge\">Challenge</a></li>\n" +
                "<li><a href=\"#Ideas\">Ideas</a></li>\n" +
                "<li><a href=\"#Messages\">Messages</a></li>\n" +
                "<li><a href=\"#Members\">Members</a></li>\n" +
                "</ul>\n";

            // Title, owner names and short description are HTML-encoded, while LongDescription is
            // inserted as stored, so any markup in it renders in the page. CreationDate uses the
            // current culture's default format. Reading Owner here loads the owner Member if it
            // has not been read before.
            output += "<a name=\"Challenge\" /><h2>" + System.Net.WebUtility.HtmlEncode(Title) + "</h2>\n" +
                "<div class=\"info\">Created by " + System.Net.WebUtility.HtmlEncode(Owner.FirstName) + " " + System.Net.WebUtility.HtmlEncode(Owner.LastName) + " on " + CreationDate.ToString() + "</div>\n" +
                "<div class=\"sdescr\">" + System.Net.WebUtility.HtmlEncode(ShortDescription) + "</div>\n" +
                "<div class=\"ldescr\">" + LongDescription + "</div>\n";

            //Ideas
            output += "<a name=\"Ideas\" /><h2>Ideas</h2>\n";
            // Each idea row becomes an Idea built from its idea_id and appends its own HTML.
            // Messages and members below follow the same pattern, with message_id and pm_id.
            DataTable dtIdeas = GetIdeas().Tables["Result"];
            for (int i = 0, l = dtIdeas.Rows.Count; i < l; i++)
            {
                var oIdea = new Idea(int.Parse(dtIdeas.Rows[i]["idea_id"].ToString()));
                output += oIdea.GetHtmlExport();
            }
            output += "\n";

            //Messages
            output += "<a name=\"Messages\" /><h2>Messages</h2>\n";
            DataTable dtMessages = GetMessages().Tables["Result"];
            for (int i = 0, l = dtMessages.Rows.Count; i < l; i++)
            {
                var oMessage = new Message(int.Parse(dtMessages.Rows[i]["message_id"].ToString()));
                output += oMessage.GetHtmlExport();
            }

            //Members
            output += "\n";
            output += "<a name=\"Members\" /><h2>Members</h2>\n";
            DataTable dtMembers = GetMembers().Tables["Result"];
            for (int i = 0, l = dtMembers.Rows.Count; i < l; i++)
            {
                // Members are exported as PMember objects built from the pm_id column.
                var oMember = new PMember(int.Parse(dtMembers.Rows[i]["pm_id"].ToString()));
                output += oMember.GetHtmlExport();
            }

            output += "\n";
            output += "</body>\n</html>";

            return output;
        }

        /// <summary>
        /// Builds the same three sections as the HTML export in an XmlDocument. The root element is
        /// Tipi, with the owner's name, OwnerPMId and CreationDate as attributes.
        /// </summary>
        public XmlDocument GetXmlExport()
        {
            XmlDocument doc = new XmlDocument();
            //(1) the xml declaration is recommended, but not mandatory
            XmlDeclaration xmlDeclaration = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(xmlDeclaration);

            // An XmlDocument accepts only one element at document level, so every section is added
            // under this root.
            XmlElement root = doc.CreateElement("Tipi");
            root.SetAttribute("AuthorName", Owner.FirstName + " " + Owner.LastName);
            root.SetAttribute("AuthorId", OwnerPMId.ToString());
            root.SetAttribute("CreationDate", CreationDate.ToString());
            doc.AppendChild(root);

            //Challenge
            XmlElement oChallenge = doc.CreateElement("Challenge");
            XmlElement oTitle = doc.CreateElement("Title");
            // Titles and descriptions go into CDATA sections, so any markup they hold is kept as
            // literal text instead of being escaped.
            XmlCDataSection oTitleCData = doc.CreateCDataSection(Title);
            oTitle.AppendChild(oTitleCData);
            oChallenge.AppendChild(oTitle);

            // An empty description still produces its element, only with no content. The Challenge
            // element therefore always has Title, ShortDescription and LongDescription children,
            // in that order.
            XmlElement oShortDescr = doc.CreateElement("ShortDescription");
            if (ShortDescription != null && ShortDescription != "")
            {
                XmlCDataSection oShortDescrCData = doc.CreateCDataSection(ShortDescription);
                oShortDescr.AppendChild(oShortDescrCData);
            }
            oChallenge.AppendChild(oShortDescr);
            XmlElement oLongDescr = doc.CreateElement("LongDescription");
            if (LongDescription != null && LongDescription != "")
            {
                XmlCDataSection oLongDescrCData = doc.CreateCDataSection(LongDescription);
                oLongDescr.AppendChild(oLongDescrCData);
            }
            oChallenge.AppendChild(oLongDescr);
            root.AppendChild(oChallenge);

            //Ideas
            XmlElement oIdeas = doc.CreateElement("Ideas");
            DataTable dtIdeas = GetIdeas().Tables["Result"];
            for (int i = 0, l = dtIdeas.Rows.Count; i < l; i++)
            {
                var oIdea = new Idea(int.Parse(dtIdeas.Rows[i]["idea_id"].ToString()));
                // The shared doc is passed in because a node must belong to the document it is
                // appended to; AppendChild throws ArgumentException for a node owned by another
                // document.
                oIdeas.AppendChild(oIdea.GetXmlExport(doc));
            }
            root.AppendChild(oIdeas);

            //Messages
            XmlElement oMessages = doc.CreateElement("Messages");
            DataTable dtMessages = GetMessages().Tables["Result"];
            for (int i = 0, l = dtMessages.Rows.Count; i < l; i++)
            {
                var oMessage = new Message(int.Parse(dtMessages.Rows[i]["message_id"].ToString()));
                oMessages.AppendChild(oMessage.GetXmlExport(doc));
            }
            root.AppendChild(oMessages);

            XmlElement oMembers = doc.CreateElement("Members");
            DataTable dtMembers = GetMembers().Tables["Result"];
            for (int i = 0, l = dtMembers.Rows.Count; i < l; i++)
            {
                var oMember = new PMember(int.Parse(dtMembers.Rows[i]["pm_id"].ToString()));
                oMembers.AppendChild(oMember.GetXmlExport(doc));
            }
            root.AppendChild(oMembers);

            return doc;
        }


        /// <summary>
        /// Builds an RSS 2.0 document for the project. The channel metadata comes from the project
        /// fields, an image is added when a logo is set, and there is one item per row the DAL
        /// returns. The number of rows requested is the configured SYNDICATION_ITEM_COUNT.
        /// </summary>
        public XmlDocument GetSyndicationFeed()
        {
            // Get exact domainname
            String baseUrl = "";
            String mainUrl = CfgVar.MAIN_URL;
            String logoUrl = CfgVar.LOGO_URL;
            // Here the domain lookup checks the row count, and any exception is still swallowed.
            // With no domain, MAIN_URL and LOGO_URL are used unchanged, and baseUrl stays empty
            // for item links and enclosures.
            try
            {
                var dsDomain = GetDefaultAPIConsumerInfo();
                if (dsDomain.Tables["result"].Rows.Count > 0)
                    baseUrl = dsDomain.Tables["result"].Rows[0]["domainname"].ToString();
            }
            catch (Exception) { }
            if (!String.IsNullOrEmpty(baseUrl))
            {
                mainUrl = mainUrl.Replace(CfgVar.DOMAIN, baseUrl);
                logoUrl = logoUrl.Replace(CfgVar.DOMAIN, baseUrl);
            }
            XmlDocument rssDoc = new XmlDocument();
            //(1) the xml declaration is recommended, but not mandatory
            XmlDeclaration xmlDeclaration = rssDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            rssDoc.AppendChild(xmlDeclaration);

            XmlElement oRss = rssDoc.CreateElement("rss");
            oRss.SetAttribute("version", "2.0");

            XmlElement oChannel = rssDoc.CreateElement("channel");

            XmlElement oTitle = rssDoc.CreateElement("title");
            XmlCDataSection oTitleCData = rssDoc.CreateCDataSection(Title);
            oTitle.AppendChild(oTitleCData);
            oChannel.AppendChild(oTitle);

            XmlElement oLink = rssDoc.CreateElement("link");
            // For project 12, the channel link is MAIN_URL, with the domain replaced when one was
            // found, followed by "?p=12".
            oLink.InnerText = mainUrl + "?p=" + ProjectId.ToString();
            oChannel.AppendChild(oLink);

            XmlElement oDescription = rssDoc.CreateElement("description");
            if (!String.IsNullOrEmpty(ShortDescription))
            {
                XmlCDataSection oShortDescrCData = rssDoc.CreateCDataSection(ShortDescription);
                oDescription.AppendChild(oShortDescrCData);
            }
            oChannel.AppendChild(oDescription);

            XmlElement oLanguage = rssDoc.CreateElement("language");
            oLanguage.InnerText = "en-us";
            oChannel.AppendChild(oLanguage);

            XmlElement oLastBuildDate = rssDoc.CreateElement("lastBuildDate");
            // DateTime.Now is converted to UTC first because the "r" format does not convert. That
            // format writes the RFC 1123 pattern and always labels the time GMT.
            oLastBuildDate.InnerText = TimeZone.CurrentTimeZone.ToUniversalTime(System.DateTime.Now).ToString("r");
            oChannel.AppendChild(oLastBuildDate);

            XmlElement oGenerator = rssDoc.CreateElement("generator");
            oGenerator.InnerText = "jaltarel";
            oChannel.AppendChild(oGenerator);

            // The image block is written only when a logo file name is set; its url is LOGO_URL
            // followed by that name.
            if (!String.IsNullOrEmpty(_sLogo))
            {
                XmlElement oImage = rssDoc.CreateElement("image");

                XmlElement oImageTitle = rssDoc.CreateElement("title");
                XmlCDataSection oImageTitleCData = rssDoc.CreateCDataSection(Title);
                oImageTitle.AppendChild(oImageTitleCData);
                oImage.AppendChild(oImageTitle);

                XmlElement oImageUrl = rssDoc.CreateElement("url");
                oImageUrl.InnerText = logoUrl + _sLogo;
                oImage.AppendChild(oImageUrl);

                oChannel.AppendChild(oImage);
            }

            //feed items

            DataTable oFeed = Dal.Project.DalProject.GetProjectIdFromSyncFeed(ProjectId, CfgVar.SYNDICATION_ITEM_COUNT).Tables["Result"];
            for (int i = 0, l = oFeed.Rows.Count; i < l; i++)
            {
                XmlElement oItem = rssDoc.CreateElement("item");

                XmlElement oItemTitle = rssDoc.CreateElement("title");
                XmlCDataSection oItemTitleCData = rssDoc.CreateCDataSection(oFeed.Rows[i]["title"].ToString());
                oItemTitle.AppendChild(oItemTitleCData);
                oItem.AppendChild(oItemTitle);

                XmlElement oItemLink = rssDoc.CreateElement("link");
                // oid is unboxed with a cast, so the column must hold an Int32. The link itself
                // comes from SyndGetLink, chosen by object type.
                oItemLink.InnerText = SyndGetLink(oFeed.Rows[i]["otype"].ToString(), (int)oFeed.Rows[i]["oid"], baseUrl);
                oItem.AppendChild(oItemLink);

                // Descriptions are turned from HTML into text and cut to at most 255 characters.
                // Math.Min keeps Substring in range, so a 100-character text passes whole and a
                // 400-character one keeps its first 255.
                String sDescrWithoutHtml = galrovex.Utils.htm2txt(oFeed.Rows[i]["descr"].ToString());

                XmlElement oItemDesc = rssDoc.CreateElement("description");
                XmlCDataSection oItemDescCData = rssDoc.CreateCDataSection(sDescrWithoutHtml.Substring(0, Math.Min(255, sDescrWithoutHtml.Length)));
                oItemDesc.AppendChild(oItemDescCData);
                oItem.AppendChild(oItemDesc);
                String illustration = oFeed.Rows[i]["illustration"].ToString();
                if (!String.IsNullOrEmpty(illustration))
                {
                    XmlElement oItemEnclosure = rssDoc.CreateElement("enclosure");
                    // The URL is baseUrl + "thumbnails/tipi_" + id + "/PR", with an underscore
                    // added only for ideas, then the file name. For project 12, an idea
                    // illustration "a.jpg" becomes "thumbnails/tipi_12/PR_a.jpg" after baseUrl,
                    // and a message one becomes "thumbnails/tipi_12/PRa.jpg".
                    illustration = baseUrl + "thumbnails/tipi_" + ProjectId.ToString() + "/PR" + (oFeed.Rows[i]["otype"].ToString() == "idea" ? "_" : "") + illustration;
                    oItemEnclosure.SetAttribute("url", illustration);
                    oItemEnclosure.SetAttribute("type", "image/jpeg");
                    oItemEnclosure.SetAttribute("length", "12216320");
                    oItem.AppendChild(oItemEnclosure);
                }

                XmlElement oItemPubDate = rssDoc.CreateElement("pubDate");
                // The stored cdate is parsed with the current culture and written in the same "r"
                // pattern as lastBuildDate.
                oItemPubDate.InnerText = DateTime.Parse(oFeed.Rows[i]["cdate"].ToString()).ToString("r");
                oItem.AppendChild(oItemPubDate);

                oChannel.AppendChild(oItem);
            }

            oRss.AppendChild(oChannel);

            rssDoc.AppendChild(oRss);

            return rssDoc;
        }

        /// <summary>
        /// Maps an object type to a direct link. Ideas and comments use prefix I, messages and
        /// mcomments M, members P and articles A, each followed by the id in upper-case
        /// hexadecimal. Id 255 of type "comment" gives DIRECT_URL + "?IFF". An unknown type leaves
        /// the link empty. When a domain name is given, CfgVar.DOMAIN in the result is replaced
        /// with it.
        /// </summary>
        private string SyndGetLink(string pType, int pId, String pDomainName)
        {
            var description = "";

            switch (pType)
            {
                case ("idea"):
                case ("comment"):
                    description = CfgVar.DIRECT_URL + "?I" + pId.ToString("X");
                    break;
                case ("message"):
                case ("mcomment"):
                    description = CfgVar.DIRECT_URL + "?M" + pId.ToString("X");
                    break;
                case ("member"):
                    description = CfgVar.DIRECT_URL + "?P" + pId.ToString("X");
                    break;
                case ("article"):
                    description = CfgVar.DIRECT_URL + "?A" + pId.ToString("X");
                    break;
            }
            if (!String.IsNullOrEmpty(pDomainName))
            {
                description = description.Replace(CfgVar.DOMAIN, pDomainName);
            }
            return description;
        }
        /// <summary>
        /// Passes a null domain, so the DOMAIN replacement is skipped.
        /// </summary>
        private string SyndGetLink(string pType, int pId)
        {
            return SyndGetLink(pType, pId, null);
        }

        public DataSet GetLists(bool pShowSystem = false)
        {
            return Dal.Project.DalProject.GetLists(pShowSystem,ProjectId);
        }

        /// <summary>
        /// Source of the domainname column that SendInvitations and GetSyndicationFeed read from
        /// its "result" table.
        /// </summary>
        public DataSet GetDefaultAPIConsumerInfo()
        {
            return Dal.Project.DalProject.GetDefaultAPIConsumerInfo(ProjectId);
        }

        /// <summary>
        /// The report getters from here to GetCompleteReport describe the period as a duration unit
        /// plus a count, pass their filters unchanged and add ProjectId.
        /// </summary>
        public DataSet GetActivityStats(DateTime pDateTo, string pDurationUnit, int pDuration)
        {
            return Dal.Project.DalProject.GetActivityStats(pDateTo, pDurationUnit, pDuration, ProjectId);
        }

        public DataSet GetMemberStats(DateTime pDateTo, string pDurationUnit, int pDuration)
        {
            return Dal.Project.DalProject.GetMemberStats(pDateTo, pDurationUnit, pDuration, ProjectId);
        }

        public DataSet GetIdeaStats(int pCount, string pDurationUnit, int pDuration, string pObjectType, string pVerb)
        {
            return Dal.Project.DalProject.GetIdeaStats(pCount, pDurationUnit, pDuration, pObjectType, pVerb, ProjectId);
        }

        public DataSet GetIdeaReport(int pCount, string pDurationUnit, int pDuration, string pObjectType, string pVerb, string pExcludeList)
        {
            return Dal.Project.DalProject.GetIdeaReport(pCount, pDurationUnit, pDuration, pObjectType, pVerb, pExcludeList, ProjectId);
        }

        public DataSet GetUserReport(int pCount, string pDurationUnit, int pDuration, string pObjectType, string pVerb, string pExcludeList, int pPmId)
        {
            return Dal.Project.DalProject.GetUserReport(pCount, pDurationUnit, pDuration, pObjectType, pVerb, pExcludeList, pPmId, ProjectId);
        }

        public DataSet GetGlobalUserReport(int pCount, string pDurationUnit, int pDuration, string pExcludeList)
        {
            return Dal.Project.DalProject.GetGlobalUserReport(pCount, pDurationUnit, pDuration, pExcludeList, ProjectId);
        }

        public DataSet GetUserConnectionsReport(int pCount, string pDurationUnit, int pDuration, string pExcludeList, int pMemberId)
        {
            return Dal.Project.DalProject.GetUserConnectionsReport(pCount, pDurationUnit, pDuration, pExcludeList, pMemberId, ProjectId);
        }
        public DataSet GetUserDetailedConnectionReport(int pCount, int pMemberId, string pDate, int pVerb, int pType)
        {
            return Dal.Project.DalProject.GetUserDetailedConnectionReport(pCount, pMemberId, pDate, pVerb, pType, ProjectId);
        }

        public DataSet GetGlobalIdeaReport(int pCount, string pDurationUnit, int pDuration)
        {
            return Dal.Project.DalProject.GetGlobalIdeaReport(pCount, pDurationUnit, pDuration, ProjectId);
        }

        public DataSet GetSingleIdeaReport(int pCount, string pDurationUnit, int pDuration, string pExcludeList, int pIdeaId, int pVerb)
        {
            return Dal.Project.DalProject.GetSingleIdeaReport(pCount, pDurationUnit, pDuration, pExcludeList, pIdeaId, pVerb, ProjectId);
        }

        public DataSet GetCompleteReport(int pCount, int pVerb, int pType, string pDurationUnit, int pDuration, string pExcludeList, string pIncludedMember)
        {
            return Dal.Project.DalProject.GetCompleteReport(pCount, pVerb, pType, pDurationUnit, pDuration, pExcludeList, pIncludedMember, ProjectId);
        }

        /// <summary>
        /// Unlike its neighbours, this takes the project id as a parameter instead of using this
        /// instance's ProjectId; GetScormReportOrganization below does the same.
        /// </summary>
        public DataSet GetCompleteReportOrganization(int projectId, int? organizationId, string pVerb, string pType, DateTime until, string pDurationUnit, int pDuration, string pIncludedMember)
        {
            return Dal.Project.DalProject.GetCompleteReportOrganization(projectId, organizationId, pVerb, pType, until, pDurationUnit, pDuration, pIncludedMember);
        }

        public DataSet GetScormReportOrganization(int projectId, int? organizationId, int? moduleId, int? pmId)
        {
            return Dal.Project.DalProject.GetScormReportOrganization(projectId, organizationId, moduleId, pmId);
        }

        public DataSet GetSpoc()
        {
            return Dal.Project.DalProject.GetSpoc(ProjectId);
        }

        /// <summary>
        /// Passing only pPmId selects both the designer and the instructor flags by default.
        /// </summary>
        public DataSet GetSpoc(int pPmId, bool pDesigner = true, bool pInstructor = true)
        {
            return Dal.Project.DalProject.GetSpoc(pPmId, pDesigner, pInstructor, ProjectId);
        }

        public DataSet GetPMemberFromEmail(string sEmail)
        {
            return Dal.Project.DalProject.GetPMemberFromEmail(sEmail, ProjectId);
        }


        public DataSet GetQuiz(int pSpocId = -2)
        {
            return Dal.Project.DalProject.GetQuiz(pSpocId, ProjectId);
        }

        public DataSet GetTagStats(int pCount, string pDurationUnit, int pDuration, string pSearch, int pIsSys, int pIsCat)
        {
            return Dal.Project.DalProject.GetTagStats(pCount, pDurationUnit, pDuration, pSearch, pIsSys, pIsCat, ProjectId);
        }

        public DataSet GetGlobalIdeaByEP(string pDurationUnit, int pDuration, string pEPRegroupement, string pEPRegroupementValue)
        {
            return Dal.Project.DalProject.GetGlobalIdeaByEP(pDurationUnit, pDuration, pEPRegroupement, pEPRegroupementValue, ProjectId);
        }

        public DataSet GetStatus()
        {
            return Dal.Project.DalProject.GetStatus(ProjectId);
        }

        public DataSet GetExtPropDef(string lng)
        {
            return Dal.Project.DalProject.GetExtPropDef(ProjectId, lng);
        }

        /// <summary>
        /// GetBadgesList, GetBadgeStats and GetExperiencePointList pass no project id to the DAL.
        /// GetExperiencePointList passes an empty string as its only argument.
        /// </summary>
        public DataSet GetBadgesList()
        {
            return Dal.Project.DalProject.GetBadgesList();
        }

        public DataSet GetBadgeStats(string pDurationUnit, int pDuration)
        {
            return Dal.Project.DalProject.GetBadgeStats(pDurationUnit, pDuration);
        }

        public DataSet GetExperiencePointList()
        {
            return Dal.Project.DalProject.GetExperiencePointList("");
        }

        /// <summary>
        /// Uses the pProjectId argument, not this instance's ProjectId.
        /// </summary>
        public DataSet GetMemberExperiencePointList(int pProjectId, int pMemberId, int pConsumerId)
        {
            return Dal.Project.DalProject.GetMemberExperiencePointList(pProjectId, pMemberId, pConsumerId);
        }

        /// <summary>
        /// The blank check uses a trimmed copy, but the DAL receives pOrg untrimmed. A null name
        /// throws on Trim.
        /// </summary>
        public void AddOrganisation(string pOrg)
        {
            if (pOrg.Trim() != "")
            {
                Dal.Project.DalProject.AddOrganisation(pOrg, ProjectId);
            }
        }

        public DataSet GetOrganisations()
        {
            return Dal.Project.DalProject.GetOrganisations(ProjectId);
        }

        /// <summary>
        /// The organisation trees follow the category pattern: the language-only overloads fix the
        /// id at 0 or pUsedOnly at false.
        /// </summary>
        public DataSet GetOrganisationTree(int pOrganisationId = 0, string pLng = "")
        {
            return Dal.Project.DalProject.GetOrganisationTree(pOrganisationId, pLng, ProjectId);
        }

        public DataSet GetOrganisationTree(string pLng)
        {
            return GetOrganisationTree(0, pLng);
        }

        public DataSet GetUsedOrganisationTree(int pSystemOrgId = 0, string pLng = "")
        {
            return Dal.Project.DalProject.GetUsedOrganisationTree(pSystemOrgId, pLng, ProjectId);
        }

        public DataSet GetUsedOrganisationTree(string pLng)
        {
            return GetUsedOrganisationTree(0, pLng);
        }

        public DataSet GetUsedOrganisationSubTree(int pParentOrganisationId, string pLng)
        {
            return Dal.Project.DalProject.GetUsedOrganisationSubTree(pParentOrganisationId, pLng, ProjectId);
        }

        public int GetParentOrganisation(int pOrganisationId)
        {
            return Dal.Project.DalProject.GetParentOrganisation(pOrganisationId, ProjectId);
        }

        public DataSet GetRootOrganisationTree(bool pUsedOnly = false, string pLng = "")
        {
            return Dal.Project.DalProject.GetRootOrganisationTree(pUsedOnly, pLng, ProjectId);
        }

        public DataSet GetRootOrganisationTree(string pLng)
        {
            return GetRootOrganisationTree(false, pLng);
        }

        /// <summary>
        /// Maps the DAL rows to PMember objects, passing role to the DAL unchanged. Each mapped
        /// item whose Member is null is replaced by a PMember loaded from its PMemberId. Exactly
        /// one item is added per mapped row, in the same order, so the list matches the query row
        /// for row.
        /// </summary>
        public List<PMember> GetPMembersFromOrganisation(int pOrganisationId, int IsLowest, Enums.OrganizationMemberRole? role = null)
        {
            kernel.Mapping.Mapper<PMember> pMemberMapper = new kernel.Mapping.Mapper<PMember>();
            DataSet DsRes = Dal.Project.DalProject.GetPMembersFromOrganisation(pOrganisationId, IsLowest, this.ProjectId, role);
            List<PMember> lstPMembers = pMemberMapper.MapList(DsRes);

            List<PMember> lReturn = new List<PMember>();
            foreach (PMember p in lstPMembers)
            {
                if (p.Member == null)
                {
                    //reapply the role info
                    int role_id = p.role;
                    PMember currentPM = new PMember(p.PMemberId);
                    currentPM.role = role_id;
                    lReturn.Add(currentPM);
                }
                else
                {
                    // Items that already have a Member are kept exactly as the mapper built them.
                    lReturn.Add(p);
                }
            }
            return lReturn;
        }

        public DataSet GetCompetenciesTree()
        {
            return Dal.Project.DalProject.GetCompetenciesTree(ProjectId);
        }

        public DataSet GetRootCompetenciesTree(string lng = "")
        {
            return Dal.Project.DalProject.GetRootCompetenciesTree(ProjectId, lng);
        }

        public DataSet GetIdeaCompetenciesTree(int pIdeaId)
        {
            return Dal.Project.DalProject.GetIdeaCompetenciesTree(pIdeaId, ProjectId);
        }

        public DataSet GetIdeaCompetenciesList(int pIdeaId)
        {
            return Dal.Project.DalProject.GetIdeaCompetenciesList(pIdeaId, ProjectId);
        }

        /// <summary>
        /// The static members take explicit ids or keys, so they can be used without loading a
        /// Project, and each forwards straight to the DAL.
        /// </summary>
        public static DataSet GetAdminList(int projectId, string extProp)
        {
            return Dal.Project.DalProject.GetAdminList(projectId, extProp);
        }

        public static DataSet GetUserList(int projectId)
        {
            return Dal.Project.DalProject.GetUserList(projectId);
        }

        public static void PasswordCreateRequest(string email,string resetKey)
        {
            Dal.Project.DalProject.PasswordCreateRequest(email, resetKey);
        }

        public static int PasswordCheckRequest(string email, string resetKey)
        {
            return Dal.Project.DalProject.PasswordCheckRequest(email, resetKey);
        }

        public static void PasswordReset(string hashedPwd, string email, string rKey)
        {
            Dal.Project.DalProject.PasswordReset(hashedPwd, email, rKey);
        }

        /// <summary>
        /// Passes the SQL text unchanged to the DAL and returns the DataSet it produces.
        /// </summary>
        public static DataSet ExecuteSqlRequestForDS(string sql)
        {
            return Dal.Project.DalProject.ExecuteSqlRequestForDS(sql);
        }

        public static bool NotifyMe(int pMemberId, int objId, string type)
        {
            return Dal.Project.DalProject.NotifyMe(pMemberId, objId, type);
        }

        /// <summary>
        /// SetListToBeDeleted, DeleteOldLists and SetListNotToBeDeleted act on lists of the project
        /// id the caller gives; no instance state is used.
        /// </summary>
        public static void SetListToBeDeleted(int projectID)
        {
            Dal.Project.DalProject.SetListsToBeDeleted(projectID);
        }

        public static void DeleteOldLists(int projectID)
        {
            Dal.Project.DalProject.DeleteOldLists(projectID);
        }

        public static void SetListNotToBeDeleted(int projectID, int listID)
        {
            Dal.Project.DalProject.SetListNotToBeDeleted(projectID, listID);
        }
    }
}
