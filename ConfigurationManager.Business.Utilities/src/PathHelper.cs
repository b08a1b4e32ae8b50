using System;
using System.IO;
using ConfigurationManager.Framework.SharedTypes.FileHandles;

namespace ConfigurationManager.Business.Utilities
{
    public static class PathHelper
    {
        /// <summary>
        /// Returns a relative path string from a full path based on most deeply nested path.
        /// </summary>
        /// <param name="referencePath">The most deeply nested path (e.g. replication)</param>
        /// <param name="path">The target folder (e.g. file directory)</param>
        /// <returns>The relative path string</returns>
        public static string GetRelativePath(string referencePath, string path)
        {
            string refPath = referencePath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);           
            return path.Replace(refPath, ".");
        }

        public static string TrimEndDirectoryChar(this string dir)
        {
           return dir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }   
    }


}
