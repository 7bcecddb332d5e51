/*
 * A profile row tagged with DataNames names, plus an illustration URL that is computed once
 * through a delegate the caller supplies and is then kept.
 */
using System;

namespace Entities
{
    public class EntityProfils
    {
        [DataNames("pmrole_id")]
        public string ProfilId { get; set; }

        [DataNames("title")]
        public string Title { get; set; }

        [DataNames("translatedlabel")]
        public string TranslatedLabel { get; set; }

        [DataNames("description")]
        public string Description { get; set; }

        [DataNames("translatedDescription")]
        public string TranslatedDescription { get; set; }

        [DataNames("illustration")]
        public string Illustration { get; set; }

        [DataNames("UserCount")]
        public int UserCount { get; set; }

        [DataNames("project_id")]
        public int ProjectId { get; set; }

        [DataNames("SortOrder")]
        public int SortOrder { get; set; }

        /// <summary>
        /// Assigned by the owner before IllustrationUrl is read; it receives the prefix, ProjectId
        /// and this profile.
        /// </summary>
        public Func<string, int, EntityProfils, string> GetIllustration;
        /// <summary>
        /// Stays null until GetIllustration returns a non-null value.
        /// </summary>
        private string _illustrationUrl;

        /// <summary>
        /// Gets the illustration url.
        /// Prefix 'T1_' is used as the illustration has a sized T1 2x
        /// </summary>
        /// <value>
        /// The illustration URL.
        /// </value>
        public string IllustrationUrl
        {
            get
            {
                // With ProjectId 0 or no delegate, the getter returns null without calling
                // anything; a null result leaves the cache empty, so the delegate runs again on
                // the next read.
                if (_illustrationUrl == null && ProjectId > 0 && GetIllustration != null)
                    _illustrationUrl = GetIllustration("T1_", ProjectId, this);
                return _illustrationUrl;
            }
        }
    }
}
