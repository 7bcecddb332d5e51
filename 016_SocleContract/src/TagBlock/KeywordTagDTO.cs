/*
 * Keyword kind of tag. It adds no fields, only a distinct type under TagDTO.
 */
using System.Runtime.Serialization;

namespace Socle.Contract.TagBlock
{
    [DataContract]
    public class KeywordTagDTO : TagDTO
    { }
}
