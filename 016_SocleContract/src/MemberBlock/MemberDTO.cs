/*
 * Full member contract: it adds no fields to the short member contract, only a distinct type.
 */
using System.Runtime.Serialization;

namespace Socle.Contract.MemberBlock
{
    [DataContract]
    public class MemberDTO : ShortMemberDTO
    {}
}
