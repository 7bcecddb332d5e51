/*
 * Declares an internal class with no members.
 */
namespace Entities
{
    class EntityRecommendationLib
    {
    }
}
