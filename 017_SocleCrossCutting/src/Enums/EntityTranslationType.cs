/*
 * Holds the string name of the Competency entity translation type.
 */
namespace Socle.CrossCutting.Enums
{
    public static class EntityTranslationType
    {
        public const string Competency = "Competency";
    }
}
