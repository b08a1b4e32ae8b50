
/*
 * Both extension methods hand the format string and its arguments unchanged to string.Format, so
 * they give identical results.
 */
namespace ConfigurationManager.Business.Utilities
{
    public static class StringExtensions
    {
        /// <summary>
        /// Fails as string.Format does: "{1}".FormatWith("a") throws a FormatException, because
        /// only index 0 exists.
        /// </summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static string FormatString(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
