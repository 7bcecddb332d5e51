/*
 * A concrete tag kind that adds nothing to the shared Tag members.
 */
using Seedwork.DomainModel.Business;

namespace Socle.DomainModel.Structure.TagBlock
{
    public class KeywordTag : Tag
    {
        public KeywordTag() : base()
        {
        }
    }
}
