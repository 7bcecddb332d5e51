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
        [DataMember]
        public List<CtgTagDTO> Descendants { get; set; }

        /// <summary>
        /// Skipped on deserialize, so Descendants can arrive null.
        /// </summary>
        public CtgTagDTO() {
            Descendants = new List<CtgTagDTO>();
        }
    }
}
