/*
 * Represents one message, article or event, with its mapped fields, and loads related data on
 * demand through Func delegates that the creating code must assign before the matching property is
 * read. Each lazy property checks that the needed id is positive and its delegate is set, calls
 * it, and keeps the result in a private field. A null result is not cached, so the delegate is
 * called again on the next read. Display helpers build trimmed plain text, the author's full name,
 * the article URL from the SYS_PermanentLink extended property, and an organization list that
 * merges direct organizations with those behind system destinations.
 */
using kernel;
using kernel.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Entities
{
    public class EntityMessage
    {
        //GÈRE LE CALCUL DES CHEMINS D'ACCES AUX PHOTOS
        public Func<string, int, int, string> GetIllustration;
        //GÈRE LE CALCUL DES INSTRUCTEURS
        public Func<int, List<EntityPMember>> GetInstructors;
        // GÈRE LE RETOUR DE LA LISTE DES ORGS
        public Func<int, List<EntityOrganization>> GetOrganizations;
        // GÈRE LE RETOUR DE LA LISTE DES THEMES
        public Func<int, List<EntityTag>> GetThemes;
        // GÈRE LE RETOUR DE LA LISTE DES KEYWORDS
        public Func<int, List<EntityTag>> GetKeywords;
        // GÈRE LE RETOUR DE LA LISTE DES DOCUMENTS LIÉS
        public Func<int, int, List<EntityDocument>> GetDocuments;
        // GÈRE LE RETOUR DE LA LISTE DES DESTINATIONS
        public Func<int, List<EntityList>> GetDestinations;
        // GÈRE LE RETOUR DE LA LISTE DES EXTENDED PROPERTIES
        public Func<int, List<EntityMessageExtProp>> GetExtProps;
        // GÈRE LE RETOUR DE LA LISTE DES TAGS SYSTEM
        public Func<int, List<EntitySysTag>> GetSystemTags;
        // GÈRE LE RETOUR DE LA LISTE DES COMMENTAIRES
        public Func<int, List<EntityMComment>> GetComments;
        // GÈRE LE RETOUR DE L'AUTEUR
        public Func<int, EntityPMember> GetAuthor;
        // GÈRE LE RETOUR DE LA RESSOURCE DU MESSAGE 
        public Func<int, EntityIdea> GetResource;
        // GÈRE LE RETOUR DE L'ADRESSE LIÉE
        public Func<int, string, string> GetAddress;
        // GÈRE LE RETOUR DE L'ORGANISATION LIÉE À UNE LISTE
        public Func<int, EntityOrganization> GetOrganizationByListId;

        /// <summary>
        /// Backing caches for the lazy properties below; each stays null until its loader returns a
        /// non-null value, and after that the cached object is returned without calling the loader
        /// again.
        /// </summary>
        private string _thumbnailUrl;
        private string _thumbnailBigUrl;
        private string _thumbnailPreviewUrl;
        private string _thumbnailDetailUrl;
        private List<EntityPMember> _instructors;
        private List<EntityOrganization> _organizations;
        private List<EntityTag> _themes;
        private List<EntityTag> _keywords;
        private List<EntityDocument> _documents;
        private List<EntityList> _destinations;
        private List<EntityMessageExtProp> _messageExpPropList;
        private List<EntitySysTag> _systemTags;
        private List<EntityMComment> _comments;
        private EntityPMember _author;
        private EntityIdea _resource;
        private string _address;
        private readonly string _externalLink;

        public string ThumbnailUrl
        {
            // Loads the SMALL illustration path only when ProjectId and MessageId are both
            // positive and GetIllustration is set; the other thumbnail properties repeat this with
            // the codes BIG, PR and DET, each cached separately, so reading all four costs four
            // delegate calls.
            get { return _thumbnailUrl ?? (_thumbnailUrl = ProjectId > 0 && MessageId > 0 && GetIllustration != null ? GetIllustration("SMALL", ProjectId, MessageId) : null); }
        }

        public string ThumbnailBigUrl
        {
            get { return _thumbnailBigUrl ?? (_thumbnailBigUrl = ProjectId > 0 && MessageId > 0 && GetIllustration != null ? GetIllustration("BIG", ProjectId, MessageId) : null); }
        }

        public string ThumbnailPreviewUrl
        {
            get { return _thumbnailPreviewUrl ?? (_thumbnailPreviewUrl = ProjectId > 0 && MessageId > 0 && GetIllustration != null ? GetIllustration("PR", ProjectId, MessageId) : null); }
        }

        public string ThumbnailDetailUrl
        {
            get { return _thumbnailDetailUrl ?? (_thumbnailDetailUrl = ProjectId > 0 && MessageId > 0 && GetIllustration != null ? GetIllustration("DET", ProjectId, MessageId) : null); }
        }

        public List<EntityPMember> Instructors
        {
            // ProjectId must be positive as well, although only MessageId is passed to
            // GetInstructors.
            get { return _instructors ?? (_instructors = ProjectId > 0 && MessageId > 0 && GetInstructors != null ? GetInstructors(MessageId) : null); }
        }

        /// <summary>
        /// Either EventId or message_id can supply this id; most lazy properties load nothing while
        /// it is zero or negative.
        /// </summary>
        [DataNames("EventId", "message_id")]
        public int MessageId { get; set; }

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

        /// <summary>
        /// Starts as NOT DEFINED until assigned; the listed source names are status and
        /// regStatusSort.
        /// </summary>
        [DataNames("status","regStatusSort")]
        public string Status { get; set; } = "NOT DEFINED";

        [DataNames("EventTitle", "title")]
        public string Title { get; set; }

        [DataNames("content")]
        public string Content { get; set; }

        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("mdate")]
        public DateTime ModificationDate { get; set; }

        [DataNames("highlighted_from")]
        public DateTime? HighlightedFrom { get; set; }

        [DataNames("highlighted_to")]
        public DateTime? HighlightedTo { get; set; }

        [DataNames("creationage")]
        public int CreationAge { get; set; }

        [DataNames("allowcomments")]
        public bool AllowComments { get; set; }

        [DataNames("highlighted")]
        public bool IsHighlighted { get; set; }

        [DataNames("destination_type")]
        public string DestinationType { get; set; }

        [DataNames("destination_id")]
        public int DestinationId { get; set; }

        [DataNames("isArticle")]
        public bool IsArticle { get; set; }

        [DataNames("illustration")]
        public string Illustration { get; set; }

        [DataNames("isEvent")]
        public bool IsEvent { get; set; }

        [DataNames("startdate", "EventStartDate")]
        public DateTime StartDate { get; set; }

        [DataNames("enddate", "EventEndDate")]
        public DateTime EndDate { get; set; }

        [DataNames("location")]
        public string Location { get; set; }

        [DataNames("reminder")]
        public bool ReminderOn { get; set; }

        [DataNames("reminder_unit")]
        public string ReminderUnit { get; set; }

        [DataNames("reminder_value")]
        public int ReminderValue { get; set; }

        [DataNames("event_type")]
        public string EventType { get; set; }

        [DataNames("event_capacity")]
        public int EventCapacity { get; set; }

        [DataNames("type")]
        public MessageType MessageType { get; set; }

        public bool IsMission { get; set; }

        [DataNames("ParentId")]
        public int? ParentId { get; set; }

        [DataNames("SpocSessionSectionId")]
        public int? SpocSessionSectionId { get; set; }

        [DataNames("ext_id")]
        public string ExtId { get; set; }

        [DataNames("SessionLocation")]
        public string SessionLocation { get; set; }

        [DataNames("SectionTitle")]
        public string SectionTitle { get; set; }

        [DataNames("SectionCode")]
        public string SectionCode { get; set; }

        [DataNames("AssignerId")]
        public int? AssignerId { get; set; }

        public int LocationWeight { get; set; }

        [DataNames("CommunityEnabled")]
        public bool? CommunityEnabled { get; set; }

        public string TitleCalculted
        {
            get
            {
                // Converts Title through galrovex.Utils.htm2txt and returns that text when it is
                // blank or no longer than CfgVar.ARTICLE_TITLE_MAX_LENGTH; longer text keeps its
                // first max minus 3 characters plus "...", so with a limit of 50 an 80-character
                // title becomes 47 characters and "..." for 50 in all. The conversion runs again
                // for each check, up to three calls per read.
                if (string.IsNullOrWhiteSpace(galrovex.Utils.htm2txt(Title)) || galrovex.Utils.htm2txt(Title).Length <= CfgVar.ARTICLE_TITLE_MAX_LENGTH)
                    return galrovex.Utils.htm2txt(Title);

                return galrovex.Utils.htm2txt(Title).Substring(0, CfgVar.ARTICLE_TITLE_MAX_LENGTH - 3) + "...";
            }
        }

        public string ContentCalculted
        {
            get
            {
                // Same rule as TitleCalculted applied to Content with
                // CfgVar.ARTICLE_DESCRIPTION_MAX_LENGTH; a blank converted text is returned as it
                // is.
                if (string.IsNullOrWhiteSpace(galrovex.Utils.htm2txt(Content)) || galrovex.Utils.htm2txt(Content).Length <= CfgVar.ARTICLE_DESCRIPTION_MAX_LENGTH)
                    return galrovex.Utils.htm2txt(Content);

                return galrovex.Utils.htm2txt(Content).Substring(0, CfgVar.ARTICLE_DESCRIPTION_MAX_LENGTH - 3) + "...";
            }
        }

        public string ShortContentCalculted
        {
            get
            {
                // Shorter variant using CfgVar.ARTICLE__SHORT_DESCRIPTION_MAX_LENGTH; as with the
                // others, the limit must be at least 3 or Substring throws.
                if (string.IsNullOrWhiteSpace(galrovex.Utils.htm2txt(Content)) || galrovex.Utils.htm2txt(Content).Length <= CfgVar.ARTICLE__SHORT_DESCRIPTION_MAX_LENGTH)
                    return galrovex.Utils.htm2txt(Content);

                return galrovex.Utils.htm2txt(Content).Substring(0, CfgVar.ARTICLE__SHORT_DESCRIPTION_MAX_LENGTH - 3) + "...";
            }
        }

        public string AuthorFullName
        {
            // String concatenation treats a null name as empty, so a missing last name gives the
            // first name followed by a trailing space.
            get { return AuthorFName + " " + AuthorLName; }
        }

        public string Url
        {
            get
            {
                // Uses the SYS_PermanentLink extended property as the slug source, which is an
                // empty string when absent; for MessageId 42 the result is /article/42/ followed
                // by Slugify's output.
                var title = GetExtPropKey("SYS_PermanentLink");
                return $"/article/{MessageId}/{galrovex.Utils.Slugify(title)}";
            }
        }

        public string CreationDateString
        {
            get { return CreationDate.ToShortDateString(); }
        }

        ///<summary>
        /// Récupère la liste des organizations liée au message et la destination système du message
        /// </summary>
        public List<EntityOrganization> Organizations
        {
            get
            {
                // Loads only on a read with a positive MessageId and a set GetOrganizations; the
                // merge below then changes the cached list itself.
                if (_organizations == null && MessageId > 0 && GetOrganizations != null)
                {
                    _organizations = GetOrganizations(MessageId);

                    // Each destination flagged IsSystem is resolved through
                    // GetOrganizationByListId, and the result is appended only when it exists with
                    // a positive OrganizationId.
                    foreach(var org in Destinations.Where(x => x.IsSystem))
                    {
                        var orgSys = GetOrganizationByListId(org.ListId);
                        if (orgSys != null && orgSys.OrganizationId > 0)
                            _organizations.Add(orgSys);
                    }
                }

                // Removes duplicates by OrganizationId, keeping first occurrences, and builds a
                // new list on each read: a cached [3, 5, 5] comes back as [3, 5], and edits to the
                // returned list do not reach the cache.
                return _organizations?.Distinct(new EntityOrganizationItemComparer()).ToList();
            }
        }

        public List<EntityTag> Themes
        {
            get { return _themes ?? (_themes = MessageId > 0 && GetThemes != null ? GetThemes(MessageId) : null); }
        }

        public List<EntityMessageExtProp> MessageExpPropList
        {
            get
            {
                return _messageExpPropList ?? (_messageExpPropList =
                    MessageId > 0 && GetExtProps != null ? GetExtProps(MessageId) : null);
            }
        }

        public bool HasExtPropKey(string key)
        {
            // Key comparison is exact and case-sensitive; a property list that is null or cannot
            // load yields false.
            if (MessageExpPropList != null && MessageExpPropList.Any(x => x.Key == key))
                return true;

            return false;
        }

        public string GetExtPropKey(string key)
        {
            // Returns the value of the first entry with the key, or an empty string when none
            // matches or the list is null.
            if (HasExtPropKey(key))
                return MessageExpPropList.Where(x => x.Key == key).Select(x => x.Value).FirstOrDefault();
            else
                return string.Empty;
        }

        public List<EntityTag> Keywords
        {
            get
            {
                return _keywords ?? (_keywords =
                    MessageId > 0 && GetKeywords != null ? GetKeywords(MessageId) : null);
            }
        }

        public string KeywordsJoined
        {
            // Joins each keyword's TranslatedLabel with commas and no spaces; null Keywords gives
            // an empty string.
            get { return Keywords == null ? "" : string.Join(",", Keywords.Select(x => x.TranslatedLabel)); }
        }

        /// <summary>
        /// Organizations reads this list to find system destinations, which loads it as a side
        /// effect.
        /// </summary>
        public List<EntityList> Destinations
        {
            get
            {
                // Si la liste n'est pas déjà initialisé, récupère la liste des destinations de l'article
                return _destinations ?? (_destinations = MessageId > 0 && GetDestinations != null ? GetDestinations(MessageId) : null);
            }
        }

        public List<EntityDocument> Documents
        {
            // GetDocuments receives 0 as its second argument here.
            get
            {
                // Si la liste n'est pas déjà initialisé, récupère la liste des documents liés au message
                return _documents ?? (_documents = MessageId > 0 && GetDocuments != null ? GetDocuments(MessageId, 0) : null);
            }
        }

        public List<EntitySysTag> SystemTags
        {
            get
            {
                // Si la liste n'est pas déjà initialisé, récupère la liste SystemTag liés au message
                return _systemTags ?? (_systemTags = MessageId > 0 && GetSystemTags != null ? GetSystemTags(MessageId) : null);
            }
        }

        public EntityTag Modality
        {
            // Picks the first system tag in list order, or null when the list is null or empty.
            get { return SystemTags == null || !SystemTags.Any() ? null : SystemTags.First(); }
        }

        public List<EntityMComment> Comments
        {
            get { return _comments ?? (_comments = MessageId > 0 && GetComments != null ? GetComments(MessageId) : null); }
        }

        public EntityPMember Author
        {
            // Keyed by AuthorId rather than MessageId, so it loads nothing while AuthorId is zero.
            get { return _author ?? (_author = AuthorId > 0 && GetAuthor != null ? GetAuthor(AuthorId) : null); }
        }

        public EntityIdea Resource
        {
            get { return _resource ?? (_resource = MessageId > 0 && GetResource != null ? GetResource(MessageId) : null); }
        }

        public string Address
        {
            // Passes the current Location along with MessageId; once an address is cached, later
            // changes to Location do not refresh it.
            get { return _address ?? (_address = MessageId > 0 && GetAddress != null ? GetAddress(MessageId, Location) : null); }
        }

        public bool IsExternal
        {
            // ExtIds starting with "JALTAREL_" count as internal; the check is case-sensitive.
            get { return this != null && !string.IsNullOrWhiteSpace(ExtId) && !ExtId.StartsWith("JALTAREL_"); }
        }

        public string ExternalLink
        {
            // While _externalLink is null, a positive MessageId and loaded properties give the
            // first SYS_ExternalLink value, or null if no entry has that key; otherwise the result
            // is an empty string.
            get { return _externalLink == null && MessageId > 0 && MessageExpPropList != null ? MessageExpPropList.FirstOrDefault(x => x.Key == "SYS_ExternalLink")?.Value : string.Empty; }
        }
    }
}
