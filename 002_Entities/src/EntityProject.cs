/*
 * A project row whose stored properties carry DataNames names, with a few untagged settings and a
 * Url computed from Domain and the current web request. Url is the only member that reads outside
 * state: the CfgVar HTTPS_ENABLED setting and HttpContext.Current.
 */
using System;
using System.Web;
using kernel;
using kernel.Enums;

namespace Entities
{
    public class EntityProject
    {
        [DataNames("project_id")]
        public int ProjectId { get; set; }

        [DataNames("owner_id")]
        public int OwnerId { get; set; }

        [DataNames("")]
        public int OwnerPMId { get; set; }

        [DataNames("digest_id")]
        public int DigestId { get; set; }

        [DataNames("title")]
        public string Title { get; set; }

        [DataNames("short_description")]
        public string ShortDescription { get; set; }

        [DataNames("long_description")]
        public string LongDescription { get; set; }

        [DataNames("ParentProjectId")]
        public int ParentProjectId { get; set; }

        [DataNames("storagelocation")]
        public string StorageLocation { get; set; }

        public string LuceneIndexPath { get; set; }

        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("twitteraccount")]
        public string TwitterAccount { get; set; }

        [DataNames("twitteroauthtoken")]
        public string TwitterOAuthToken { get; set; }

        [DataNames("twitteroauthtokensecret")]
        public string TwitterOAuthTokenSecret { get; set; }

        [DataNames("twitteroauthverifier")]
        public string TwitterOAuthVerifier { get; set; }

        [DataNames("emailnotification")]
        public bool NotifyByEmail { get; set; }

        [DataNames("incomingemail")]
        public string IncomingEmail { get; set; }

        [DataNames("rssfeed")]
        public bool EnableRssFeed { get; set; }

        [DataNames("syndfeedkey")]
        public string SyndFeedKey { get; set; }

        [DataNames("InvitationEmailTemplateId")]
        public int InvitationEmailTemplateId { get; set; }

        [DataNames("DigestEmailTemplateId")]
        public int DigestEmailTemplateId { get; set; }

        [DataNames("guestaccess")]
        public bool HasGuestAccess { get; set; }

        [DataNames("agreement")]
        public bool HasAgreement { get; set; }

        [DataNames("Domain")]
        public string Domain { get; set; }

        [DataNames("Kind")]
        public ProjectKind Kind { get; set; }

        public string Url
        {
            get
            {
                return (CfgVar.HTTPS_ENABLED && !(HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.IsLocal) ? "https://" : "http://") + Domain;
            }
        }

        public string AuthenticationUrl { get; set; }

        /// <summary>
        /// Starts as true on a new instance and has no DataNames tag.
        /// </summary>
        public bool AllowAttachmentPreview { get; set; } = true;
    }
}
