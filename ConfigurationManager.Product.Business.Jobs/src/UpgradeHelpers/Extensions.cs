using System;
using System.Data.SqlClient;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Log;

namespace ConfigurationManager.Product.Business.Jobs.UpgradeHelpers
{
    /// <summary>
    /// String extension methods
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        /// Strips a quoted string of its quotes
        /// </summary>
        internal static string StripQuotes(this string s)
        {
            // Removes exactly one quote from each end, so "abc" in quotes becomes abc; a string
            // quoted on one side only, or not at all, comes back unchanged.
            if (s.EndsWith("\"") && s.StartsWith("\""))
            {
                return s.Substring(1, s.Length - 2);
            }
            else return s;
        }
    }
}
