/*
 * Holds one API consumer row, and each property carries its column name through DataNames.
 * EntityAPIAuth reuses the class unchanged.
 */
using System;

namespace Entities
{
    /// <summary>
    /// An API consumer (application) as APIAuthGetInfo returns it.
    /// </summary>
    public class EntityConsumer
    {
        /// <summary>
        /// consumer_id, member_id and maxtipicount are plain ints, so none of them can hold a NULL
        /// column value.
        /// </summary>
        [DataNames("consumer_id")]
        public int ConsumerId { get; set; }

        [DataNames("consumerkey")]
        public string ConsumerKey { get; set; }

        [DataNames("consumersecret")]
        public string ConsumerSecret { get; set; }

        [DataNames("appname")]
        public string AppName { get; set; }

        [DataNames("domainname")]
        public string DomainName { get; set; }

        [DataNames("member_id")]
        public int MemberId { get; set; }

        [DataNames("maxtipicount")]
        public int MaxTipiCount { get; set; }

        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }
    }
}
