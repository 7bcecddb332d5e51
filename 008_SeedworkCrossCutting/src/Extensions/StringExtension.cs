namespace Seedwork.CrossCutting.Extensions
{
    public static class StringExtension
    {
        /// <summary>
        /// Trimmed text; null, empty or blank text gives null.
        /// </summary>
        public static string TrimOrNull(this string source)
        {
            return string.IsNullOrWhiteSpace(source) ? null : source.Trim();
        }
    }
}
