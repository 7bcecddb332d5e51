/*
 * A thematic row tied to a tag, with a colour, a video path, community fields, publication flags
 * and dates, a resource reference and referent lists. A comparer matches thematics by ThematicId
 * alone.
 */
using System;
using System.Collections.Generic;

namespace Entities
{
    public class EntityThematic
    {
        [DataNames("Thematic_Id")]
        public int ThematicId { get; set; }

        [DataNames("Tag_Id")] // Theme: Tag Belongs to one thematic but you can have multiple thematic for the same tag
        public int ThemeId { get; set; }

        [DataNames("Color")]
        public string Color { get; set; }

        [DataNames("PathVideo")]
        public string PathVideo { get; set; }

        [DataNames("Community")]
        public string Community { get; set; }

        [DataNames("Community_Name")]
        public string CommunityName { get; set; }

        [DataNames("Enable_News")]
        public bool EnableNews { get; set; }

        [DataNames("Publish")]
        public bool Publish { get; set; }

        [DataNames("Publish_StartDate")]
        public DateTime? PublishStartDate { get; set; }

        [DataNames("Publish_EndDate")]
        public DateTime? PublishEndDate { get; set; }

        [DataNames("Template")]
        public int Template { get; set; }

        [DataNames("idea_id")]
        public int ResourceId { get; set; }

        [DataNames("title")]
        public string ResourceTitle { get; set; }

        [DataNames("ResourceHighlighted")]
        public bool ResourceHighlighted { get; set; }

        public string PublishStartDateString
        {
            get
            {
                // Gives empty text when no date is set or it equals DateTime.MinValue; otherwise
                // gives the date part in the current culture's short format.
                return PublishStartDate == null || PublishStartDate == DateTime.MinValue ? string.Empty : PublishStartDate.Value.ToShortDateString();
            }
        }

        public string PublishEndDateString
        {
            get
            {
                // Same rule as the start date, applied to PublishEndDate.
                return PublishEndDate == null || PublishEndDate == DateTime.MinValue ? string.Empty : PublishEndDate.Value.ToShortDateString();
            }
        }

        /// <summary>
        /// Starts as null, unlike Referents, which starts as an empty list.
        /// </summary>
        public List<EntityPMember> EntitiesReferents { get; set; }

        public List<string> Referents { get; set; } = new List<string>();
    }

    public class EntityThematicEqualityComparer : IEqualityComparer<EntityThematic>
    {
        public bool Equals(EntityThematic x, EntityThematic y)
        {
            // Only ThematicId counts, so two rows with the same id but other fields differing are
            // equal; the hash uses the same id to stay consistent.
            return x.ThematicId == y.ThematicId;
        }

        public int GetHashCode(EntityThematic obj)
        {
            return obj.ThematicId.GetHashCode();
        }
    }
}
