/*
 * Describes one labelled band of values for a badge, linked by BadgeId, with a minimum, a maximum
 * and a CSS class for display. Each property carries a DataNames key that matches its own name.
 */
namespace Entities
{
    public class EntityBadgeScale
    {
        #region Properties

        [DataNames("BadgeScale_id")]
        public int BadgeScaleId { get; set; }

        [DataNames("Badge_id")]
        public int BadgeId { get; set; }

        [DataNames("Scale_Value_Min")]
        public int Scale_Value_Min { get; set; }

        [DataNames("Scale_Value_Max")]
        public int Scale_Value_Max { get; set; }

        [DataNames("Scale_Label")]
        public string Scale_Label { get; set; }

        [DataNames("CssClass")]
        public string CssClass { get; set; }

        #endregion

        #region Constructor
        public EntityBadgeScale()
        {
        }
        #endregion
    }
}
