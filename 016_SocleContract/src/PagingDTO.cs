/*
 * Wraps one page of query results. Count is set separately from Items, so it need not equal
 * Items.Count. Items starts empty in the constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract
{
    [DataContract]
    public class PagingDTO<T>
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public List<T> Items { get; set; }


        public PagingDTO() {
            Items = new List<T>();
        }
    }
}
