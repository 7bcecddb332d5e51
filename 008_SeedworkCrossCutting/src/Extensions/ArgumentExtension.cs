using System;

namespace Seedwork.CrossCutting.Extensions
{
    /// <summary>
    /// Guards on the arguments of the services; T is unconstrained so nullable values work too.
    /// </summary>
    public static class ArgumentExtension
    {
        public static void ThrowArgumentExceptionIfNull<T>(this T source, string paramName)
        {
            if (source == null)
            {
                throw new ArgumentNullException(paramName);
            }
        }

        /// <summary>
        /// For ids that must not be given, as on a creation.
        /// </summary>
        public static void ThrowArgumentExceptionIfNotNull<T>(this T source, string paramName)
        {
            if (source != null)
            {
                throw new ArgumentException(paramName + " must be null", paramName);
            }
        }
    }
}
