/*
 * Holds one badge record. Its data properties carry DataNames keys, while ProjectMemberId and
 * Illustration have none. The display image path is worked out from the stored file name and the
 * consumer.
 */
using System;

namespace Entities
{
    public class EntityBadge
    {
        #region Properties

        [DataNames("badge_id")]
        public int BadgeId { get; set; }

        [DataNames("label")]
        public string Label { get; set; }

        [DataNames("TranslatedLabel")]
        public string TranslatedLabel { get; set; }

        [DataNames("imagesrc")]
        public string ImageSrc { get; set; }

        [DataNames("Verb")]
        public string Verb { get; set; }

        [DataNames("object_type")]
        public string Object_Type { get; set; }

        [DataNames("tag_id")]
        public int TagId { get; set; }

        [DataNames("consumer_id")]
        public int ConsumerId { get; set; }

        [DataNames("descr")]
        public string Description { get; set; }

        [DataNames("is_external")]
        public Boolean IsExternal { get; set; }

        [DataNames("ext_id")]
        public string ExtId { get; set; }

        public int ProjectMemberId { get; set; }

        /// <summary>
        /// Uses the consumer thumbnail only when there is an image name and ConsumerId is positive;
        /// otherwise it returns the shared default image. For ConsumerId 7 and ImageSrc "gold.png"
        /// the result is "/thumbnails/consumer_7/T1_gold.png". With ConsumerId 0 the default comes
        /// back even when ImageSrc is set.
        /// </summary>
        public string ImageUrl
        {
            get
            {
                string _default = "/images/badge/default.png";
                if (!string.IsNullOrEmpty(ImageSrc) && ConsumerId > 0) {
                    _default = "/thumbnails/consumer_" + ConsumerId.ToString() + "/T1_" + ImageSrc;
                }
                return _default;
            }
        }

        public string Illustration
        {
            get;
            set;
        }


        #endregion

        #region Constructor
        public EntityBadge()
        {
        }
        #endregion
    }
}
