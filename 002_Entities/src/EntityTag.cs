/*
 * Holds one tag record whose properties are filled from data columns named in DataNames
 * attributes. Color, the three thumbnail URLs and the linked resource are not stored in columns.
 * They come from delegates that the caller assigns to the public Func fields, and each result is
 * fetched on first read and then cached. Equality and hashing use TagId alone, and a TagId of zero
 * marks the tag as transient. The description properties convert TranslatedDescr from HTML to text
 * and cut it to configured lengths.
 */
using System;
using galrovex;

namespace Entities
{
    public class EntityTag : IEquatable<EntityTag>
    {
        /// <summary>
        /// The three thumbnail properties call this with a prefix, the project id and this tag. The
        /// prefixes they pass are "T1_", "T2_" and "PR_".
        /// </summary>
        public Func<string, int, EntityTag, string> GetIllustration;
        public Func<EntityTag, string> GetColor;
        public Func<int, EntityIdea> GetResource;

        /// <summary>
        /// Two column names are listed here, as for ParentCategoryId and Illustration.
        /// </summary>
        [DataNames("tag_id", "id")]
        public int TagId { get; set; }

        [DataNames("project_id")]
        public int ProjectId { get; set; }

        [DataNames("weight")]
        public int Weight { get; set; }

        [DataNames("label")]
        public string Label { get; set; }

        [DataNames("agg")]
        public string AggregateLabel { get; set; }

        [DataNames("descr")]
        public string Description { get; set; }

        [DataNames("translatedDescr")]
        public string TranslatedDescr { get; set; }

        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("is_category")]
        public bool IsCategory { get; set; }

        [DataNames("is_system")]
        public bool IsSystem { get; set; }

        [DataNames("parent_category_id", "parent_category")]
        public int ParentCategoryId { get; set; }

        [DataNames("sortcat")]
        public int SortCat { get; set; }

        [DataNames("ext_id")]
        public string ExtId { get; set; }

        [DataNames("illustr", "illustration")]
        public string Illustration { get; set; }

        [DataNames("translatedlabel")]
        public string TranslatedLabel { get; set; }

        [DataNames("lng")]
        public string Language { get; set; }

        [DataNames("Undeletable")]
        public bool Undeletable { get; set; }

        [DataNames("Type")]
        public kernel.Enums.SystemTagType Type { get; set; }

        [DataNames("Color")]
        public string DBColor { get; set; }

        [DataNames("Video")]
        public string Video { get; set; }

        [DataNames("VideoType")]
        public string VideoType { get; set; }

        [DataNames("CommunityEnabled")]
        public bool? CommunityEnabled { get; set; }

        [DataNames("DisplayOnHomePage")]
        public bool? DisplayOnHomePage { get; set; }

        [DataNames("CommunityId")]
        public int? CommunityId { get; set; }

        [DataNames("ResourceId")]
        public int? ResourceId { get; set; }

        /// <summary>
        /// A null value in these cache fields means not fetched yet. If a delegate returns null, it
        /// is called again on the next read.
        /// </summary>
        private string _thumbnailUrl;

        private string _thumbnailBigUrl;

        private string _thumbnailPreviewUrl;

        private string _color;

        private EntityIdea _resource;

        public string Color
        {
            get
            {
                // Without a delegate, null is returned and nothing is cached, so assigning
                // GetColor later still works.
                if ((_color == null) && (GetColor != null))
                {
                    _color = GetColor(this);
                }

                return _color;
            }
        }

        public string ThumbnailUrl
        {
            get
            {
                // The fetch needs a positive ProjectId and an assigned delegate. Otherwise null is
                // returned and nothing is cached, so a later read can still resolve the URL.
                if ((_thumbnailUrl == null) && (ProjectId > 0) && (GetIllustration != null))
                {
                	_thumbnailUrl = GetIllustration("T1_", ProjectId, this);
                }
                return _thumbnailUrl;
            }
        }

        public string ThumbnailBigUrl
        {
            get
            {
                if ((_thumbnailBigUrl == null) && (ProjectId > 0) && (GetIllustration != null))
                {
                	_thumbnailBigUrl = GetIllustration("T2_", ProjectId, this);
                }
                return _thumbnailBigUrl;
            }
        }

        public string ThumbnailPreviewUrl
        {
            get
            {
                if ((_thumbnailPreviewUrl == null) && (ProjectId > 0) && (GetIllustration != null))
                {
                    _thumbnailPreviewUrl = GetIllustration("PR_", ProjectId, this);
                }
                return _thumbnailPreviewUrl;
            }
        }

        public bool Equals(EntityTag other)
        {
            if (other == null)
                return false;

            // A transient tag never equals anything, not even itself through this overload.
            if (IsTransient())
                return false;

            // Only TagId is compared, so two tags with the same id but different labels are equal.
            return (other.TagId == TagId);
        }

        public override bool Equals(object other)
        {
            // A non-tag object becomes null through the as cast, so it compares unequal.
            return Equals(other as EntityTag);
        }

        public override int GetHashCode()
        {
            // Using TagId as the hash keeps hashing consistent with Equals. All transient tags
            // share hash 0 but never compare equal.
            return TagId;
        }

        public bool IsTransient()
        {
            return TagId == 0;
        }

        public string DescriptionCalculted
        {
            get
            {
                // The HTML-to-text conversion runs again for each check and for the result. For
                // example, with a limit of 100 and a 150-character text, this returns the first 97
                // characters plus "...", which is 100 characters in total. Null or whitespace text
                // is returned as converted.
                if (string.IsNullOrWhiteSpace(Utils.htm2txt(TranslatedDescr)) || Utils.htm2txt(TranslatedDescr).Length <= kernel.CfgVar.TAG_DESCRIPTION_MAX_LENGTH)
                    return Utils.htm2txt(TranslatedDescr);
                else
                    return Utils.htm2txt(TranslatedDescr).Substring(0, kernel.CfgVar.TAG_DESCRIPTION_MAX_LENGTH - 3) + "...";
            }
        }

        public string DescriptionLongCalculted
        {
            get
            {
                // This works like DescriptionCalculted but uses the long limit. With a limit of
                // 300 and a 500-character text, it returns 297 characters plus "...".
                if (string.IsNullOrWhiteSpace(Utils.htm2txt(TranslatedDescr)) || Utils.htm2txt(TranslatedDescr).Length <= kernel.CfgVar.TAG_DESCRIPTION_LONG_MAX_LENGTH)
                    return Utils.htm2txt(TranslatedDescr);
                else
                    return Utils.htm2txt(TranslatedDescr).Substring(0, kernel.CfgVar.TAG_DESCRIPTION_LONG_MAX_LENGTH - 3) + "...";
            }
        }

        public string ThemeUrl
        {
            get
            {
                // With TagId 42 this gives "/presentation/themes/index/42". The URL is built on
                // each read and is not cached.
                return string.Format("/presentation/themes/index/{0}", TagId);
            }
        }

        public string DocumentDatabaseUrl
        {
            get
            {
                // The tag id is passed as the themeId query value. With TagId 42 this gives
                // "/presentation/documentdatabase/index?themeId=42".
                return string.Format("/presentation/documentdatabase/index?themeId={0}", TagId);
            }
        }

        public EntityIdea Resource
        {
            get
            {
                if (_resource == null)
                {
                    // A null, zero or negative ResourceId, or an unassigned GetResource, gives
                    // null without caching.
                    if (ResourceId.HasValue)
                    {
                        if ((ResourceId.Value > 0) && (GetResource != null))
                        {
                            _resource = GetResource(ResourceId.Value);
                        }
                    }
                }

                return _resource;
            }
        }
    }
}
