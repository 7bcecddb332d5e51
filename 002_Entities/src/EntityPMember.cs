/*
 * Project member entity: one member's participation in a project, with DataNames-tagged profile
 * and status fields and several related values loaded on demand. Each lazy property checks its
 * private cache, then calls a delegate field that the creator of the object must assign, caches a
 * non-null result and returns it. GetMember and GetAvatarUrl are called with MemberId;
 * organizations, destinations, extended properties and competencies are called with PMemberId.
 * When either id is 0 or less, the lazy property returns without loading. TranslatedExtPropValue
 * reads ExtendedProperties, so it can start that load itself.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Entities
{
    public class EntityPMember
    {
        /// <summary>
        /// Loaders are plain public fields; when one is null, its property returns only what was
        /// cached or assigned.
        /// </summary>
        public Func<int, EntityMember> GetMember;
        public Func<int, string> GetAvatarUrl;
        public Func<int, string, List<EntityOrganization>> GetOrganizations;
        public Func<int, bool, List<EntityList>> GetDestinations;
        public Func<int, string, List<EntityExtentedProperty>> GetExtProps;
        public Func<int, string, List<EntityCompetency>> GetCompetencies;

        /// <summary>
        /// Caches for the loaders above. A null cache means not loaded yet, so a loader that
        /// returns null is called again on the next read.
        /// </summary>
        private EntityMember _GetMember;
        private string _avatarUrl;
        private List<EntityOrganization> _organizations;
        private List<EntityList> _destinations;
        private List<EntityExtentedProperty> _extentedProperties;
        private List<EntityCompetency> _competencies;

        #region Properties

        [DataNames(new string[] { "pm_id" })]
        public int PMemberId { get; set; }

        [DataNames(new string[] { "project_id" })]
        public int ProjectId { get; set; }

        [DataNames(new string[] { "member_id" })]
        public int MemberId { get; set; }

        [DataNames(new string[] { "disabled" })]
        public bool IsDisabled { get; set; }

        [DataNames(new string[] { "isOwner" })]
        public bool IsOwner { get; set; }

        [DataNames(new string[] { "cdate" })]
        public DateTime RegistrationDate { get; set; }

        [DataNames(new string[] { "ddate" })]
        public DateTime DisabledDate { get; set; }

        [DataNames(new string[] { "notification" })]
        public bool EmailNotification { get; set; }

        [DataNames(new string[] { "points" })]
        public int Points { get; set; }

        /// <summary>
        /// Lower-case property name kept as is; a plain int that reads 0 when unset.
        /// </summary>
        [DataNames(new string[] { "role" })]
        public int role { get; set; }

        [DataNames(new string[] { "lname" })]
        public string LastName { get; set; }

        [DataNames(new string[] { "fname" })]
        public string FirstName { get; set; }

        [DataNames(new string[] { "email" })]
        public string Email { get; set; }

        [DataNames(new string[] { "avatarfilename" })]
        public string Avatar { get; set; }

        [DataNames(new string[] { "bio" })]
        public string Bio { get; set; }

        [DataNames(new string[] { "culture" })]
        public string Culture { get; set; }

        [DataNames(new string[] { "lastconn" })]
        public DateTime LastConnection { get; set; }

        [DataNames(new string[] { "twitter" })]
        public string Twitter { get; set; }

        [DataNames(new string[] { "website" })]
        public string Website { get; set; }

        [DataNames(new string[] { "country" })]
        public string Country { get; set; }

        [DataNames(new string[] { "usecustomavatar" })]
        public bool CustomAvatar { get; set; }

        [DataNames(new string[] { "isHidden" })]
        public bool IsHidden { get; set; }

         [DataNames(new string[] { "ProfilUpdated" })]
        public bool? ProfilUpdated { get; set; }

        #endregion

        #region Computed properties
        public List<EntityCompetency> Competencies
        {
            get
            {
                // Loads with PMemberId and Culture exactly as stored, including a null Culture;
                // compare ExtendedProperties, which substitutes a default culture.
                if (this._competencies == null && this.PMemberId > 0 && this.GetCompetencies != null)
                {
                    this._competencies = this.GetCompetencies(this.PMemberId, this.Culture);
                }

                return this._competencies;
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

        /// <summary>
        /// Returns the first two characters when Culture is longer than two, for example "fr-FR"
        /// gives "fr". A two-character or shorter Culture is returned whole. For null, the
        /// comparison is false, so null is returned.
        /// </summary>
        public string CultureCountry
        {
            get
            {
                return (this.Culture?.Length > 2) ? this.Culture.Substring(0, 2) : this.Culture;
            }
        }
        /// <summary>
        /// Tagged data members placed inside the computed region; they are plain properties with no
        /// computation.
        /// </summary>
        [DataNames(new string[] { "status" })]
        public string Status { get; set; }
        [DataNames(new string[] { "status_date" })]
        public DateTime? StatusDate { get; set; }

        /// <summary>
        /// Untagged, so only code that sets it directly fills it.
        /// </summary>
        public string Label { get; set; }

        //Instructor properties
        [DataNames(new string[] { "InstructorId" })]
        public int InstructorId { get; set; }


        public EntityMember Member
        {
            get
            {
                // Loads only when the cache is empty and a loader exists. A MemberId of 0 or less
                // returns null without caching.
                if (this._GetMember == null && this.GetMember != null)
                {
                    if (this.MemberId > 0)
                    {
                        this._GetMember = this.GetMember(this.MemberId);
                    }
                    else
                    {
                        return null;
                    }
                }


                return this._GetMember;
            }

            set
            {
                // An assigned value replaces the cache, so the loader is skipped afterwards.
                // Assigning null lets the next read load again.
                this._GetMember = value;
            }
        }

        public List<EntityOrganization> Organizations
        {
            get
            {
                // Called with PMemberId and the stored Culture; same caching rule as Competencies.
                if (this._organizations == null && this.GetOrganizations != null && this.PMemberId > 0)
                {
                    this._organizations = this.GetOrganizations(this.PMemberId, this.Culture);
                }

                return this._organizations;
            }
        }

        public string FirstName1stLetterUpper
        {
            get
            {
                if (this.FirstName != null)
                {
                    // Lowercases first, then title-cases with en-US rules, so "aBC def" becomes
                    // "Abc Def"; a null FirstName gives an empty string, not null.
                    System.Globalization.TextInfo TI = new System.Globalization.CultureInfo("en-US", false).TextInfo;
                    return TI.ToTitleCase(this.FirstName.ToLower());
                }
                return "";
            }
        }

        public string AvatarUrl
        {
            get
            {
                // Keyed by MemberId, like Member, not by PMemberId.
                if (this._avatarUrl == null && this.MemberId > 0 && this.GetAvatarUrl != null)
                {
                    this._avatarUrl = this.GetAvatarUrl(this.MemberId);
                }
                return this._avatarUrl;
            }
        }

        public List<EntityList> Destinations
        {
            get
            {
                if (this._destinations == null && this.PMemberId > 0 && this.GetDestinations != null)
                {
                    // The second argument is always false here.
                    this._destinations = this.GetDestinations(this.PMemberId, false);
                }

                return this._destinations;
            }
        }

        public List<EntityExtentedProperty> ExtendedProperties
        {
            get
            {
                if (this._extentedProperties == null && this.PMemberId > 0 && this.GetExtProps != null)
                {
                    // Falls back to "fr-FR" when Culture is null, empty or shorter than five
                    // characters: "fr" becomes "fr-FR", while "en-GB" is passed unchanged.
                    this._extentedProperties = this.GetExtProps(this.PMemberId, string.IsNullOrEmpty(this.Culture) || this.Culture.Length < 5 ? "fr-FR" : this.Culture);
                }

                return this._extentedProperties;
            }
        }

        /// <summary>
        /// Untagged, so it is filled only by code that assigns it directly.
        /// </summary>
        public string CurrentPasswordForEmail { get; set; }

        public string TranslatedExtPropValue(string key)
        {
            // Reading ExtendedProperties here may trigger its load. Returns an empty string when
            // no list is available, but null when no entry matches the key; with duplicate keys,
            // the first match wins.
            if (ExtendedProperties != null)
            {
                return ExtendedProperties.FirstOrDefault(x => x.Key == key)?.TranslatedValue;
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion
    }

    /// <summary>
    /// Untagged, string-only import row for creating a project member, including an organization
    /// external id and a password as plain text.
    /// </summary>
    public class EntityPMemberImport
    {
        public string ExternalId { get; set; }
        public string Email { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string AdditionalEmail { get; set; }
        public string Culture { get; set; }
        public string OrganizationExternalId { get; set; }
        public string Password { get; set; }
    }
}
