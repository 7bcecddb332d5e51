/*
 * A recommendation from one project member to another about an object. Sender and receiver are
 * looked up lazily through delegates the caller sets, and a comparer treats recommendations with
 * the same sender as equal.
 */
using System;
using System.Collections.Generic;

namespace Entities
{
    public class EntityRecommendation
    {
        [DataNames("Recommendation_id")]
        public int Id { get; set; }

        [DataNames("PMemberIdFrom")]
        public int FromProjectMemberId { get; set; }

        [DataNames("PMemberIdTo")]
        public int ToProjectMemberId { get; set; }

        [DataNames("object_type")]
        public string ObjectType { get; set; }

        [DataNames("object_id")]
        public string ObjectId { get; set; }

        [DataNames("Message")]
        public string Message { get; set; }

        [DataNames("Read")]
        public string Read { get; set; }

        [DataNames("Cdate")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Both delegates map a member id to an EntityPMember. They must be set before From or To
        /// is read, or those return null.
        /// </summary>
        public Func<int, EntityPMember> GetFrom;
        public Func<int, EntityPMember> GetTo;
        private EntityPMember _from;
        private EntityPMember _to;

        public EntityPMember From
        {
            get
            {
                // Runs only for an id above 0; a null result is not cached and is fetched again on
                // the next read.
                if (_from == null && FromProjectMemberId > 0 && GetFrom != null)
                    _from = GetFrom(FromProjectMemberId);
                return _from;
            }
        }
        public EntityPMember To
        {
            get
            {
                if (_to == null && ToProjectMemberId > 0 && GetTo != null)
                    _to = GetTo(ToProjectMemberId);
                return _to;
            }
        }
    }

    public class EntityRecommendationComparer : IEqualityComparer<EntityRecommendation>
    {
        public bool Equals(EntityRecommendation x, EntityRecommendation y)
        {
            // Reading From here may call GetFrom. Two recommendations with no sender count as
            // equal, which hash 0 matches, so Distinct with this comparer keeps one per sender.
            return x.From?.PMemberId == y.From?.PMemberId;
        }

        public int GetHashCode(EntityRecommendation obj)
        {
            return obj.From?.PMemberId ?? 0;
        }
    }
}
