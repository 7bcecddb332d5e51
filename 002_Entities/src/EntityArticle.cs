/*
 * Article entity: an EntityMessage whose read-only ArticleId returns the inherited MessageId.
 */
using kernel;
using kernel.Enums;
using galrovex;

namespace Entities
{
    public class EntityArticle : EntityMessage
    {
        public int ArticleId { get { return MessageId; } }
    }
}
