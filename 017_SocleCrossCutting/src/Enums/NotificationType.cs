/*
 * Defines one-letter codes for the private, member, list and everybody notification types.
 */
namespace Socle.CrossCutting.Enums
{
    public static class NotificationType
    {
        public const string Private = "P";
        public const string Member = "M";
        public const string List = "L";
        public const string EveryBody = "E";
    }
}
