/*
 * Holds one experience-point rule with the same descriptive fields as EntityBadge plus a Points
 * count. It has no IsExternal, no member id and no derived image URL.
 */
namespace Entities
{
    public class EntityExperiencePoint
    {
        #region Properties
        [DataNames("experiencepoint_id")]
        public int ExperiencePointId { get; set; }

        [DataNames("label")]
        public string Label { get; set; }

        [DataNames("TranslatedLabel")]
        public string TranslatedLabel { get; set; }

        [DataNames("imagesrc")]
        public string ImageSrc { get; set; }

        [DataNames("Verb")]
        public string Verb { get; set; }

        [DataNames("object_type")]
        public string ObjectType { get; set; }

        [DataNames("tag_id")]
        public int TagId { get; set; }

        /// <summary>
        /// An int here, while the import row carries Points as a string that must parse to an int
        /// to fit.
        /// </summary>
        [DataNames("points")]
        public int Points { get; set; }

        [DataNames("consumer_id")]
        public int ConsumerId { get; set; }

        [DataNames("descr")]
        public string Description { get; set; }

        [DataNames("ext_id")]
        public string ExtId { get; set; }


        #endregion

        #region Constructor
        public EntityExperiencePoint()
        {
        }
        #endregion
    }
}
