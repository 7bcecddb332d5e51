using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.TagBlock
{
    /// <summary>
    /// Category tag that carries its own subtree; each Descendants entry can hold further
    /// Descendants.
    /// </summary>
    [DataContract]
    public class CtgTagDTO : ShortCtgTagDTO
    {
        /// <summary>
        /// No constructor initializes this list, so it is null unless set.
        /// </summary>
        [DataMember]
        public List<CtgTagDTO> Descendants { get; set; }
    }
}
