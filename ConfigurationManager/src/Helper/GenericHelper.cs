/*
 * Converts a size string made of a number, a space and a unit into bytes. For example, "1.5 KB"
 * gives 1.5 × 1024 = 1536, and input without a space gives 0.
 */
using System;

namespace ConfigurationManager.Helper;

public class GenericHelper
{
    public static long ConvertToBytes(string size)
    {
        var suffixes = new[] { "bytes", "KB", "MB", "GB" };
        var sizes = size.Split();

        if (sizes.Length > 1)
        {
            var suffixIndex = Array.IndexOf(suffixes, sizes[1]);
            return (long)(double.Parse(sizes[0]) * Math.Pow(1024, suffixIndex));
        }

        return 0;
    }
}
