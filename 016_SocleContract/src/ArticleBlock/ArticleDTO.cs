/*
 * Full article contract: it adds a map of extra properties to the short article fields, and the
 * constructor starts that map empty.
 */
using System.Runtime.Serialization;
using System.Collections.Specialized;

namespace Socle.Contract.ArticleBlock
{
    [DataContract]
    public class ArticleDTO : ShortArticleDTO
    {
        [DataMember]
        public ListDictionary ExtProps { get; set; }

        /// <summary>
        /// A DataContractSerializer does not run this constructor when it reads an instance, so
        /// ExtProps can arrive null.
        /// </summary>
        public ArticleDTO() {
            this.ExtProps = new ListDictionary();
        }
    }
}
