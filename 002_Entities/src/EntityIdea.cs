/*
 * Represents one idea read from data columns, and lets the code that builds it attach loader
 * delegates so that related data (documents, tags, events, organizations, ratings and more) is
 * fetched only when a property is first read. Each lazy property checks its private cache field,
 * an id and a non-null loader, then calls the loader, stores the result and returns the cache on
 * later reads. Several properties build on others: ResourceType, Language and the ext-prop helpers
 * read IdeaExpPropList, Organizations reads Destinations, and NextAcceptedRegistration reads
 * AcceptedRegistrations. The text helpers strip HTML through Utils.htm2txt and cut the result to
 * limits taken from KERNEL.CfgVar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KERNEL = kernel;
using galrovex;
using kernel.Enums;
namespace Entities
{
    public class EntityIdea
    {
        #region properties

        /// <summary>
        /// Loader delegates are assigned from outside and none is required: a property whose loader
        /// is null returns only its cached or default value. Each loader gets this idea's id, or
        /// another id noted at the property. Its result is kept in the matching private field
        /// below, so assigning a delegate after the property was read has no effect unless that
        /// cache is still empty.
        /// </summary>
        public Func<string, int, EntityIdea, string> GetIllustration;
        public Func<int, string, int, bool, bool, List<EntityTag>> GetTranslatedTags;
        public Func<int, int, List<EntityDocument>> GetDocuments;
        public Func<int, int, List<EntityDocument>> GetDocumentsWithHub;
        public Func<int, List<EntityList>> GetDestinations;
        public Func<int, int> GetCountLike;
        public Func<int, List<EntityIdeaExtProp>> GetExtProps;
        public Func<int, string, bool, bool, int, List<EntityIdeaEvent>> GetEvents;
        public Func<int, bool, List<EntityMessage>> GetSessions;
        public Func<int, List<EntityOrganization>> GetOrganizations;
        public Func<int, List<EntityTag>> GetThemes;
        public Func<int, List<EntityTag>> GetKeywords;
        public Func<int, List<EntityCompetency>> GetCompetencies;
        public Func<int, List<EntitySysTag>> GetSystemTags;
        public Func<int, bool> GetBookmarked;
        public Func<int, EntityPMember> GetAuthor;
        public Func<int, List<EntityComment>> GetComments;
        public Func<int, int> GetMyRate;
        public Func<int, bool> GetHasUpcomingEvents;
        public Func<int, int> GetProgression;
        public Func<int, string> GetLaunchText;
        public Func<int, bool> GetIsFromStudio;
        public Func<int, KERNEL.Enums.ProjectKind?> GetProjectKind;
        public Func<int, bool> GetIsLiked;
        public Func<int, EntityIdea> GetParentResource;
        public Func<int, EntityIdeaAsgn> GetResourceTraining;
        public Func<int, EntityOrganization> GetOrganizationByListId;
        public Func<int, IEnumerable<EntityResourceReferents>> GetReferents;
        public Func<int, List<string>> GetFormat;
        public Func<int, List<EntityEvent>> GetAcceptedRegistrations;
        public Func<int, List<EntityRecommendation>> GetRecommendation;
        public Func<int, EntityIdeaAsgn> GetActiveSessionResourceTraining;
        public Func<int, int?> GetMemberScore;

        /// <summary>
        /// These are the caches for the lazy properties. A null reference, or a nullable with no
        /// value, means not loaded yet, so a loader that returns null is called again on the next
        /// read. _likeCount is a plain int, so 0 doubles as not loaded.
        /// </summary>
        string _thumbnailUrl;
        string _thumbnailBigUrl;
        string _thumbnailPreviewUrl;
        string _thumbnailModuleSectionUrl;
        List<EntityTag> _resourceType;
        List<EntityDocument> _documents;
        List<EntityDocument> _documentsWithHub;
        List<EntityList> _destinations;
        int _likeCount;
        List<EntityIdeaExtProp> _ideaExpPropList;
        List<EntityIdeaEvent> _ideaEvents;
        List<EntityMessage> _ideaSessions;
        List<EntityOrganization> _organizations;
        List<EntityTag> _keywords;
        List<EntityTag> _themes;
        List<EntityCompetency> _competencies;
        List<EntitySysTag> _systemTags;
        bool? _isBookmarked;
        EntityPMember _author;
        List<EntityComment> _comments;
        int? _myRate;
        bool? _hasUpcomingEvents;
        int? _progression;
        string _launchText;
        bool? _isFromStudio;
        KERNEL.Enums.ProjectKind? _projectKind;
        bool? _isLiked;
        /// <summary>
        /// Unlike the other caches, this one is a public property, so outside code can set it
        /// directly; Recommendations then returns that value without calling GetRecommendation.
        /// </summary>
        public List<EntityRecommendation> _recommendations { get; set; }
        EntityIdea _parentResource;
        EntityIdeaAsgn _resourceTraining;
        IEnumerable<EntityResourceReferents> _referents;
        List<string> _format;
        List<EntityEvent> _acceptedRegistrations;
        EntityIdeaAsgn _activeSessionResourceTraining;
        int? _score;

        /// <summary>
        /// This attribute lists two names, idea_id and spoc_id, for the one property, while every
        /// other attribute in this class lists a single name.
        /// </summary>
        [DataNames("idea_id", "spoc_id")]
        public int IdeaId { get; set; }

        [DataNames("project_id")]
        public int ProjectId { get; set; }

        [DataNames("author_id")]
        public int AuthorId { get; set; }

        [DataNames("fname")]
        public string AuthorFName { get; set; }

        [DataNames("lname")]
        public string AuthorLName { get; set; }

        [DataNames("email")]
        public string AuthorEmail { get; set; }

        [DataNames("title")]
        public string Title { get; set; }

        [DataNames("descr")]
        public string Content { get; set; }

        [DataNames("illustration")]
        public string Illustration { get; set; }

        [DataNames("ext_id")]
        public string ExtId { get; set; }

        [DataNames("ext_link")]
        public string ExtLink { get; set; }

        [DataNames("lng")]
        public string lng { get; set; }

        [DataNames("published")]
        public bool Published { get; set; }
        
        [DataNames("Parent_ProjectId")]
        public int? ParentProjectId { get; set; }

        /// <summary>
        /// ParentResource uses this value whenever it is set. IsFromStudio uses it in place of
        /// IdeaId only when it is greater than 0.
        /// </summary>
        [DataNames("Parent_IdeaId")]
        public int? ParentIdeaId { get; set; }

        [DataNames("mediaId")]
        public int? MediaId { get; set; }
        
        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("creationage")]
        public int CreationAge { get; set; }

        [DataNames("mdate")]
        public DateTime LastModificationDate { get; set; }

        [DataNames("highlighted_from")]
        public DateTime? HighlightedFrom { get; set; }

        [DataNames("highlighted_to")]
        public DateTime? HighlightedTo { get; set; }

        [DataNames("status")]
        public string Status { get; set; }

        [DataNames("highlighted")]
        public bool Highlighted { get; set; }

        [DataNames("viewcount")]
        public int ViewCount { get; set; }

        [DataNames("favcount")]
        public int FavCount { get; set; }

        [DataNames("vote")]
        public int Vote { get; set; }

        [DataNames("votecount")]
        public int VoteCount { get; set; }

        [DataNames("IsSessionLibre")]
        public bool IsSessionLibre { get; set; }

        [DataNames("MasterId")]
        public int? MasterId { get; set; }

        [DataNames("translatedlabel")]
        public string TranslatedLabel { get; set; }

        #region Calculated properties

        /// <summary>
        /// Lazy load Illustration URL
        /// </summary>
        public string ThumbnailUrl
        {
            get
            {
                // The thumbnail getters key off ProjectId rather than IdeaId. Each passes
                // GetIllustration its own prefix together with this instance. A null result is not
                // cached, so the loader runs again on the next read.
                if (_thumbnailUrl == null && ProjectId > 0 && GetIllustration != null)
                {
                    _thumbnailUrl = GetIllustration("T2_", ProjectId, this);
                }

                return _thumbnailUrl;
            }
        }

        /// <summary>
        /// Lazy load big Illustration URL
        /// </summary>
        public string ThumbnailBigUrl
        {
            get
            {
                if (_thumbnailBigUrl == null && ProjectId > 0 && GetIllustration != null)
                {
                    _thumbnailBigUrl = GetIllustration("T1_", ProjectId, this);
                }

                return _thumbnailBigUrl;
            }
        }

        /// <summary>
        /// Lazy load preview Illustration URL
        /// </summary>
        public string ThumbnailPreviewUrl
        {
            get
            {
                if (_thumbnailPreviewUrl == null && ProjectId > 0 && GetIllustration != null)
                {
                    _thumbnailPreviewUrl = GetIllustration("PR_", ProjectId, this);
                }

                return _thumbnailPreviewUrl;
            }
        }

        /// <summary>
        /// This uses the same ProjectId-keyed lazy load as the other thumbnails, with the
        /// MODULE_SECTION_ prefix and its own cache.
        /// </summary>
        public string ThumbnailModuleSectionUrl
        {
            get
            {
                if (_thumbnailModuleSectionUrl == null && ProjectId > 0 && GetIllustration != null)
                {
                    _thumbnailModuleSectionUrl = GetIllustration("MODULE_SECTION_", ProjectId, this);
                }

                return _thumbnailModuleSectionUrl;
            }
        }



        public List<EntityTag> ResourceType
        {
            get
            {
                // Reading IdeaExpPropList here may first call GetExtProps. The condition requires
                // that list to be non-null, so without ext props the translated tags are never
                // loaded.
                if (_resourceType == null && IdeaId > 0 && IdeaExpPropList != null && GetTranslatedTags != null)
                {
                    // The language is the value of the first ext prop keyed lng, or null when
                    // there is none. It is passed to GetTranslatedTags with the fixed arguments 0,
                    // true and false.
                    string currentLng = IdeaExpPropList.FirstOrDefault(x=>x.Key == "lng")?.Value;
                    _resourceType = GetTranslatedTags(IdeaId, currentLng, 0, true, false);
                }

                return _resourceType;
            }
        }

        /// <summary>
        /// Calculated lazy loaded extra proprties
        /// </summary>
        public List<EntityIdeaExtProp> IdeaExpPropList
        {
            get
            {
                // This list is loaded once and then reused by ResourceType, Language,
                // HasExtPropKey and every property built on GetExtPropKey, so whichever of these
                // runs first triggers the call.
                if (_ideaExpPropList == null && IdeaId > 0 && GetExtProps != null)
                {
                    _ideaExpPropList = GetExtProps(IdeaId);
                }
                return _ideaExpPropList;
            }
        }


        /// <summary>
        /// Calculated lazy loaded documents
        /// </summary>
        public List<EntityDocument> Documents
        {
            get
            {
                if (_documents == null && IdeaId > 0 && GetDocuments != null)
                {
                    // The second argument is always 0, both here and in DocumentsWithHub.
                    _documents = GetDocuments(IdeaId, 0);
                }
                return _documents;
            }
        }

        /// <summary>
        /// Calculated lazy loaded documents with hub 
        /// </summary>
        public List<EntityDocument> DocumentsWithHub
        {
            get
            {
                if (_documentsWithHub == null && IdeaId > 0 && GetDocumentsWithHub != null)
                {
                    _documentsWithHub = GetDocumentsWithHub(IdeaId, 0);
                }
                return _documentsWithHub;
            }
        }

        public List<EntityList> Destinations
        {
            get
            {
                if (_destinations == null && IdeaId > 0 && GetDestinations != null)
                {
                    _destinations = GetDestinations(IdeaId);
                }

                return _destinations;
            }
        }

        public int LikeCount
        {
            get
            {
                // Because 0 marks the count as not loaded, an idea with no likes calls
                // GetCountLike on every read; only a non-zero count stays cached.
                if (_likeCount == 0 && IdeaId > 0 && GetCountLike != null)
                {
                    _likeCount = GetCountLike(IdeaId);
                }

                return _likeCount;
            }
        }

        public List<EntityIdeaEvent> Events
        {
            get
            {
                if (_ideaEvents == null && IdeaId > 0 && GetEvents != null)
                {
                    _ideaEvents = GetEvents(IdeaId, string.Empty, false, false, 0);
                }

                return _ideaEvents;
            }
        }


        public List<EntityMessage> Sessions
        {
            get
            {
                if (_ideaSessions == null && IdeaId > 0 && GetSessions != null)
                {
                    _ideaSessions = GetSessions(IdeaId, false);
                }

                return _ideaSessions;
            }
        }

        public List<EntityEvent> AcceptedRegistrations
        {
            get
            {
                if (_acceptedRegistrations == null && IdeaId > 0 && GetAcceptedRegistrations != null)
                {
                    _acceptedRegistrations = GetAcceptedRegistrations(IdeaId);
                }

                return _acceptedRegistrations;
            }
        }

        public List<EntityRecommendation> Recommendations
        {
            get
            {
                if (_recommendations == null && IdeaId > 0 && GetRecommendation != null)
                {
                    _recommendations = GetRecommendation(IdeaId);
                }

                return _recommendations;
            }
        }

        public EntityEvent NextAcceptedRegistration
        {
            get
            {
                // Reading AcceptedRegistrations may trigger its loader; if it stays null, this
                // property returns null.
                var acceptedRegistrations = AcceptedRegistrations;
                // Registrations that start now or later by the local clock are kept, and the
                // earliest is returned. For example, starts of yesterday and next week yield next
                // week's registration, and a list holding only past starts yields null.
                return acceptedRegistrations?.Where(x => x.StartDate >= DateTime.Now).OrderBy(x => x.StartDate).FirstOrDefault(); ;
            }
        }

        public List<EntityTag> Themes
        {
            get
            {
                if (_themes == null && IdeaId > 0 && GetThemes != null)
                {
                    _themes = GetThemes(IdeaId);
                }

                return _themes;
            }
        }

        public List<EntityTag> Keywords
        {
            get
            {
                if (_keywords == null && IdeaId > 0 && GetKeywords != null)
                {
                    _keywords = GetKeywords(IdeaId);
                }

                return _keywords;
            }
        }

        /// <summary>
        /// Get organizations related associate idea
        /// </summary>
        public List<EntityOrganization> Organizations
        {
            get
            {
                if (_organizations == null && IdeaId > 0 && GetOrganizations != null)
                {
                    // The list returned by GetOrganizations becomes the cache and is then extended
                    // in place with organizations tied to system destinations.
                    _organizations = GetOrganizations(IdeaId);
                    //members banches
                    foreach (EntityList list in (Destinations ?? new List<EntityList>()).Where(x => x.IsSystem))
                    {
                        // GetOrganizationByListId is optional. A null organization, or one whose
                        // OrganizationId is 0 or less, is skipped.
                        var org = GetOrganizationByListId?.Invoke(list.ListId);
                        if (org != null && org.OrganizationId > 0)
                        {
                            _organizations.Add(org);
                        }
                    }
                }
                // Duplicates, as judged by EntityOrganizationItemComparer, are removed into a new
                // list on every read. The cache itself may still hold duplicates, and changing the
                // returned list does not change the cache.
                return _organizations?.Distinct(new EntityOrganizationItemComparer()).ToList();
            }
        }

        public List<EntityCompetency> Competencies
        {
            get
            {
                if (_competencies == null && IdeaId > 0 && GetCompetencies != null)
                {
                    _competencies = GetCompetencies(IdeaId);
                }

                return _competencies;
            }
        }

        public IEnumerable<EntityResourceReferents> Referents
        {
            get
            {
                if (_referents == null && IdeaId > 0 && GetReferents != null)
                {
                    _referents = GetReferents(IdeaId);
                }

                return _referents;
            }
        }

        public List<EntitySysTag> SystemTags
        {
            get
            {
                if (_systemTags == null && IdeaId > 0 && GetSystemTags != null)
                {
                    _systemTags = GetSystemTags(IdeaId);
                }
                return _systemTags;
            }
        }

        public bool IsBookmarked
        {
            get
            {
                // Without a loader or a positive id the value stays unset and false is returned,
                // so a loader set later is still consulted. A loaded false is cached.
                if (!_isBookmarked.HasValue && IdeaId > 0 && GetBookmarked != null)
                {
                    _isBookmarked = GetBookmarked(IdeaId);
                }

                if (_isBookmarked == null)
                    return false;
                else
                    return _isBookmarked.Value;
            }
        }

        public List<EntityComment> Comments
        {
            get
            {
                if (_comments == null && IdeaId > 0 && GetComments != null)
                {
                    _comments = GetComments(IdeaId);
                }
                return _comments;
            }
        }

        public EntityPMember Author
        {
            get
            {
                // This is keyed by AuthorId rather than IdeaId, and it does not set AuthorFName,
                // AuthorLName or AuthorEmail.
                if (_author == null && AuthorId > 0 && GetAuthor != null)
                {
                    _author = GetAuthor(AuthorId);
                }
                return _author;
            }
        }


        #region Content box

        public int? Progression
        {
            get
            {
                // Unlike MyRate, this stays null when nothing can be loaded, so callers must
                // handle null.
                if (!_progression.HasValue && IdeaId > 0 && GetProgression != null)
                {
                    _progression = GetProgression(IdeaId);
                }

                return _progression;
            }
        }

        public string LaunchText
        {
            get
            {
                if (_launchText == null && IdeaId > 0 && GetLaunchText != null)
                {
                    _launchText = GetLaunchText(IdeaId);
                }

                return _launchText;
            }
        }

        #endregion

        public int MyRate
        {
            get
            {
                // When the loader cannot run, 0 is cached. From then on GetMyRate is never called
                // for this instance, even if it is assigned later.
                if (!_myRate.HasValue && IdeaId > 0 && GetMyRate != null)
                {
                    _myRate = GetMyRate(IdeaId);
                }
                else if (!_myRate.HasValue)
                {
                    _myRate = 0;
                }
                return _myRate.Value;
            }
        }

        public bool HasUpcomingEvents
        {
            get
            {
                // As with MyRate, false is cached when the loader cannot run, which blocks any
                // later load.
                if (!_hasUpcomingEvents.HasValue && IdeaId > 0 && GetHasUpcomingEvents != null)
                {
                    _hasUpcomingEvents = GetHasUpcomingEvents(IdeaId);
                }
                else if (!_hasUpcomingEvents.HasValue)
                {
                    _hasUpcomingEvents = false;
                }
                return _hasUpcomingEvents.Value;
            }
        }

        public bool IsFromStudio
        {
            get
            {
                if (!_isFromStudio.HasValue && IdeaId > 0 && GetIsFromStudio != null)
                {
                    // The check is made on the parent idea when ParentIdeaId is greater than 0,
                    // and on this idea otherwise; a null or 0 ParentIdeaId uses IdeaId. The guard
                    // still needs IdeaId to be positive, and false is cached when it cannot run.
                    _isFromStudio = GetIsFromStudio(ParentIdeaId.HasValue && ParentIdeaId.Value > 0 ? ParentIdeaId.Value : IdeaId);
                }
                else if (!_isFromStudio.HasValue)
                {
                    _isFromStudio = false;
                }
                return _isFromStudio.Value;
            }
        }

        public KERNEL.Enums.ProjectKind? ProjectKind
        {
            get
            {
                if (!_projectKind.HasValue && IdeaId > 0 && GetProjectKind != null)
                {
                    _projectKind = GetProjectKind(IdeaId);
                }

                return _projectKind;
            }
        }

        public bool? IsLiked
        {
            get
            {
                // This returns null rather than false when nothing could be loaded.
                if (!_isLiked.HasValue && IdeaId > 0 && GetIsLiked != null)
                {
                    _isLiked = GetIsLiked(IdeaId);
                }

                return _isLiked;
            }
        }

        public int? ProjectMemberScore
        {
            get
            {
                if (!_score.HasValue && IdeaId > 0 && GetMemberScore != null)
                {
                    _score = GetMemberScore(IdeaId);
                }

                return _score;
            }
        }

        public EntityIdea ParentResource
        {
            get
            {
                // The only guard is that ParentIdeaId has a value, without checking IdeaId or
                // requiring a positive parent id, so a ParentIdeaId of 0 is still passed to the
                // loader.
                if (_parentResource == null && ParentIdeaId.HasValue && GetParentResource != null)
                {
                    _parentResource = GetParentResource(ParentIdeaId.Value);
                }
                return _parentResource;
            }
        }

        public EntityIdeaAsgn ResourceTraining
        {
            get
            {
                if (_resourceTraining == null && IdeaId > 0 && GetResourceTraining != null)
                {
                    _resourceTraining = GetResourceTraining(IdeaId);
                }

                return _resourceTraining;
            }
        }

        public List<string> Format
        {
            get
            {
                if (_format == null && IdeaId > 0 && GetFormat != null)
                {
                    _format = GetFormat(IdeaId);

                }
                return _format;
            }
        }


        public EntityIdeaAsgn ActiveSessionResourceTraining
        {
            get
            {
                if (_activeSessionResourceTraining == null && IdeaId > 0 && GetActiveSessionResourceTraining != null)
                {
                    _activeSessionResourceTraining = GetActiveSessionResourceTraining(IdeaId);
                }

                return _activeSessionResourceTraining;
            }
        }

        /// <summary>
        /// Rate, computed from vote and voting count
        /// </summary>
        public double Rate
        {
            get
            {
                // This is the average vote rounded up. The divisor is at least 1, so a VoteCount
                // of 0 yields Vote itself. Example: Vote 7 with VoteCount 2 gives 3.5, which
                // rounds up to 4; Vote 7 with VoteCount 0 gives 7.
                return Math.Ceiling((double)Vote / Math.Max(1, (double)VoteCount));
            }
        }

        [DataNames("Code")]
        public string Code { get; set; }

        public string Language
        {
            get
            {
                // The lng ext prop is used only when the lng column is null and ext props exist.
                // That branch can return null when no lng key is present, while the final line
                // returns an empty string instead.
                if (lng == null && IdeaId > 0 && IdeaExpPropList != null)
                {
                    return IdeaExpPropList.FirstOrDefault(x => x.Key == "lng")?.Value;
                }

                return lng ?? string.Empty;
            }
        }
        #endregion Calculated properties

        #endregion properties


        #region methods


        /// <summary>
        /// Check if the key exist in extra properties
        /// </summary>
        public bool HasExtPropKey(string key)
        {
            // Reading IdeaExpPropList may trigger GetExtProps, and a null list gives false for
            // every key. Keys are matched with ordinal, case-sensitive string equality.
            if (IdeaExpPropList != null && IdeaExpPropList.Any(x => x.Key == key))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get extra property by key, empty string when no extra property defined with given key
        /// </summary>
        public string GetExtPropKey(string key)
        {
            if (HasExtPropKey(key))
            {
                // With duplicate keys, the first entry wins. Its value may itself be null, so an
                // empty string is guaranteed only when the key is absent.
                return IdeaExpPropList.Where(x => x.Key == key).Select(x => x.Value).FirstOrDefault();
            }

            return string.Empty;
        }

        public bool IsClosedAsDuplicate { get; set; }

        /// <summary>
        /// Check if its an external resource
        /// </summary>
        public bool IsExternal
        {
            get
            {
                // External means it has an ExtId that does not begin with the "JALTAREL_" prefix; an
                // id with that prefix counts as internal.
                if (this != null && !string.IsNullOrWhiteSpace(ExtId) && !ExtId.StartsWith("JALTAREL_"))
                    return true;
                else
                    return false;
            }
        }

        public int SurveyId { get; set; }

        /// <summary>
        /// Any positive SurveyId counts as a survey; 0 or a negative value does not.
        /// </summary>
        public bool IsSurvey { get { return SurveyId > 0; } }

        public int Points { get; set; }


        public int LastModificationAge { get; set; }

        public string AuthorFullName
        {
            get
            {
                // This is plain concatenation with one space, and a null part becomes empty. For
                // example, a first name with a null last name gives the first name followed by a
                // trailing space.
                return AuthorFName + " " + AuthorLName;
            }
        }

        public string TitleCalculted
        {
            get
            {
                // HTML is stripped first. Text that is blank or within RESOURCE_TITLE_MAX_LENGTH
                // is returned whole; otherwise the first max minus 3 characters are kept and "..."
                // is appended, so the result is exactly max long. With a limit of 50, for example,
                // a 60-character title becomes 47 characters plus "...". htm2txt runs up to three
                // times per read.
                if (string.IsNullOrWhiteSpace(Utils.htm2txt(Title)) || Utils.htm2txt(Title).Length <= KERNEL.CfgVar.RESOURCE_TITLE_MAX_LENGTH)
                {
                    return Utils.htm2txt(Title);
                }
                return Utils.htm2txt(Title).Substring(0, KERNEL.CfgVar.RESOURCE_TITLE_MAX_LENGTH - 3) + "...";
            }
        }

        public string ContentFormated
        {
            get
            {
                return Utils.htm2txt(Content);
            }
        }

        public string ContentCalculted
        {
            get
            {
                // This is the same truncation as TitleCalculted, applied to Content with
                // RESOURCE_DESCRIPTION_MAX_LENGTH.
                if (string.IsNullOrWhiteSpace(Utils.htm2txt(Content)) || Utils.htm2txt(Content).Length <= KERNEL.CfgVar.RESOURCE_DESCRIPTION_MAX_LENGTH)
                {
                    return Utils.htm2txt(Content);
                }
                return Utils.htm2txt(Content).Substring(0, KERNEL.CfgVar.RESOURCE_DESCRIPTION_MAX_LENGTH - 3) + "...";
            }
        }

        public string SectionContentCalculted
        {
            get
            {
                // This is the same truncation rule, applied to Content with
                // RESOURCE_SECTION_DESCRIPTION_MAX_LENGTH.
                if (string.IsNullOrWhiteSpace(Utils.htm2txt(Content)) || Utils.htm2txt(Content).Length <= KERNEL.CfgVar.RESOURCE_SECTION_DESCRIPTION_MAX_LENGTH)
                {
                    return Utils.htm2txt(Content);
                }
                return Utils.htm2txt(Content).Substring(0, KERNEL.CfgVar.RESOURCE_SECTION_DESCRIPTION_MAX_LENGTH - 3) + "...";
            }
        }

        public string ShortContentCalculted
        {
            get
            {
                // This is the same truncation rule, applied to Content with
                // RESOURCE_SHORT_DESCRIPTION_MAX_LENGTH.
                if (string.IsNullOrWhiteSpace(Utils.htm2txt(Content)) || Utils.htm2txt(Content).Length <= KERNEL.CfgVar.RESOURCE_SHORT_DESCRIPTION_MAX_LENGTH)
                {
                    return Utils.htm2txt(Content);
                }
                return Utils.htm2txt(Content).Substring(0, KERNEL.CfgVar.RESOURCE_SHORT_DESCRIPTION_MAX_LENGTH - 3) + "...";
            }
        }

        public string ShortDescription
        {
            get
            {
                // A missing SYS_ShortDescription key passes an empty string to htm2txt, because
                // GetExtPropKey returns empty for unknown keys.
                return Utils.htm2txt(GetExtPropKey("SYS_ShortDescription"));
            }
        }

        public string ShortDescriptionCalculted
        {
            get
            {
                // ShortDescription is recomputed on every access, so this getter strips HTML up to
                // three times. The cut follows TitleCalculted, with
                // RESOURCE_SHORT_DESCRIPTION_MAX_LENGTH as the limit.
                if (string.IsNullOrWhiteSpace(ShortDescription) || ShortDescription.Length <= KERNEL.CfgVar.RESOURCE_SHORT_DESCRIPTION_MAX_LENGTH)
                {
                    return ShortDescription;
                }
                return ShortDescription.Substring(0, KERNEL.CfgVar.RESOURCE_SHORT_DESCRIPTION_MAX_LENGTH - 3) + "...";
            }
        }

        [DataNames("commentcount")]
        public int CommentCount { get; set; }

        public string KeywordsJoined
        {
            get
            {
                // Reading Keywords may trigger GetKeywords. This returns an empty string rather
                // than null when keywords cannot be loaded, and it joins TranslatedLabel values
                // with bare commas, so tags labelled A and B give "A,B".
                if (Keywords == null)
                {
                    return "";
                }
                return string.Join(",", Keywords.Select(x => x.TranslatedLabel));
            }
        }

        public EntityTag Modality
        {
            get
            {
                // The first system tag is taken as the modality; the result is null when no tags
                // are loaded or the list is empty.
                if (SystemTags == null || !SystemTags.Any())
                {
                    return null;
                }
                return SystemTags.First();
            }
        }

        public bool DisplayRating { get; set; }

        public bool DisplayLike { get; set; }

        /// <summary>
        /// Duration and CommunityId come straight from ext props as strings and are empty when the
        /// key is missing.
        /// </summary>
        public string Duration { get { return GetExtPropKey("SYS_Duration"); } }

        public string CommunityId { get { return GetExtPropKey("SYS_CommunityId"); } }

        public bool AllowComment
        {
            get
            {
                bool allowComment;
                // This is true only when allow_comment parses as a boolean true. A missing key (an
                // empty string) or unparsable text gives false. bool.TryParse ignores case and
                // surrounding white space, so " TRUE " counts.
                return bool.TryParse(GetExtPropKey("allow_comment"), out allowComment) && allowComment;
            }
        }


        /// <returns>the internal URL for the currently selected portal</returns>
        public string Url
        {
            get
            {
                // The path is /resource/{IdeaId}/{slug}, where the slug is the SYS_PermanentLink
                // ext prop run through Utils.Slugify with RESOURCE_URL_MAX_LENGTH. HubUrl differs
                // only by its extra /hub segment.
                return string.Format("/resource/{0}/{1}", IdeaId, Utils.Slugify(GetExtPropKey("SYS_PermanentLink"), KERNEL.CfgVar.RESOURCE_URL_MAX_LENGTH));
            }
        }

        /// <returns>the internal URL for the currently selected portal</returns>
        public string HubUrl
        {
            get
            {
                return string.Format("/resource/hub/{0}/{1}", IdeaId, Utils.Slugify(GetExtPropKey("SYS_PermanentLink"), KERNEL.CfgVar.RESOURCE_URL_MAX_LENGTH));
            }
        }

        #endregion methods
    }
}
