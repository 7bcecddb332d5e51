/*
 * Holds no state and no operations beyond a parameterless constructor.
 */
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Core.MemberBlock
{
    public class MemberDomainService
    {
        public MemberDomainService()
        {
        }
    }
}
