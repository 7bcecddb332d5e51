/*
 * Member account entity with DataNames-tagged profile fields and values computed when read.
 * Additional emails and the avatar URL are fetched through delegate fields that the creator of the
 * object must assign; each is called with MemberId and its result is cached in a private field.
 * EmailCalcultated reads AdditionalEmails, so it can start that fetch. Names, the external flag
 * and the fallback email are computed each time they are read and are not stored.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Entities
{
    public class EntityMember
    {
        /// <summary>
        /// Loader set by whoever builds the object; AdditionalEmails calls it with MemberId. If it
        /// is left null, that property returns null.
        /// </summary>
        public Func<int, List<string>> GetAdditionalEmails;
        public Func<int, string> GetAvatarUrl;

        /// <summary>
        /// Caches for the two loaders; null means not loaded yet or the loader returned null.
        /// </summary>
        private List<string> _AdditionalEmails;
        private string _AvatarUrl;

        [DataNames(new string[] { "member_id" })]
        public int MemberId { get; set; }

        [DataNames(new string[] { "member_extid" })]
        public string ExternalId { get; set; }

        [DataNames(new string[] { "email" })]
        public string Email { get; set; }

        public string EmailCalcultated
        {
            get
            {
                return (Email.Contains("@nomail.com") && AdditionalEmails != null && AdditionalEmails.Any()) ? AdditionalEmails.FirstOrDefault() : Email;
            }
        }
        [DataNames(new string[] { "lname" })]
        public string LastName { get; set; }

        [DataNames(new string[] { "fname" })]
        public string FirstName { get; set; }

        [DataNames(new string[] { "country" })]
        public string Country { get; set; }

        [DataNames(new string[] { "culture" })]
        public string Culture { get; set; }

        [DataNames(new string[] { "bio" })]
        public string Bio { get; set; }

        [DataNames(new string[] { "twitter" })]
        public string Twitter { get; set; }

        [DataNames(new string[] { "website" })]
        public string Website { get; set; }

        [DataNames(new string[] { "RegistrationDate" })]
        public DateTime RegistrationDate { get; set; }

        /// <summary>
        /// Carries two tags, "LastConnection" and "lastconn"; it is the only member of this class
        /// with more than one.
        /// </summary>
        [DataNames(new string[] { "LastConnection", "lastconn" })]
        public DateTime LastConnection { get; set; }

        [DataNames(new string[] { "ckey" })]
        public string CKey { get; set; }

        [DataNames(new string[] { "notification" })]
        public bool EmailNotification { get; set; }

        [DataNames(new string[] { "usecustomavatar" })]
        public bool CustomAvatar { get; set; }

        [DataNames(new string[] { "pm_id" })]
        public int PMemberId { get; set; }

        [DataNames(new string[] { "avatarfilename" })]
        public string AvatarFileName { get; set; }

        [DataNames(new string[] { "ApiConsumerExtId" })]
        public string ApiConsumerExtId { get; set; }

        public List<string> AdditionalEmails
        {
            get
            {
                // Loads once, only when the cache is empty and a loader exists. With MemberId 0 or
                // less it returns a new empty list each time without caching. If the loader
                // returns null, the next read calls it again.
                if (this._AdditionalEmails == null && this.GetAdditionalEmails != null)
                {
                    if (this.MemberId > 0)
                    {
                        this._AdditionalEmails = this.GetAdditionalEmails(this.MemberId);
                    }
                    else
                    {
                        return new List<string>();
                    }
                }

                return this._AdditionalEmails;
            }
        }

        public string AvatarUrl
        {
            get
            {
                // Unlike AdditionalEmails, a MemberId of 0 or less returns null rather than an
                // empty value. A null result is not cached, so the next read calls the loader
                // again.
                if (this._AvatarUrl == null && this.GetAvatarUrl != null && this.MemberId > 0)
                {
                    this._AvatarUrl = this.GetAvatarUrl(this.MemberId);
                }

                return this._AvatarUrl;
            }
        }

        public string FullName
        {
            get
            {
                return this.LastName + " " + this.FirstName;
            }
        }

        public string RevertedFullName
        {
            get
            {
                return this.FirstName + " " + this.LastName;
            }
        }

        public bool IsExternal
        {
            get
            {
                // A member is external when it has a consumer id that has no "@" and does not
                // start with "JALTAREL_".
                return this != null && !string.IsNullOrWhiteSpace(this.ApiConsumerExtId) && !this.ApiConsumerExtId.Contains("@") && !this.ApiConsumerExtId.StartsWith("JALTAREL_");
            }
        }
    }
}
