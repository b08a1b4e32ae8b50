/*
 * Gives the part of a path that lies under a base path. The overloads only turn FileInfo,
 * DirectoryInfo or FileSystemInfo arguments into full-name strings and hand them to the string
 * version, which does all the checking and cutting.
 */
using System;
using System.IO;
using ConfigurationManager.Framework.SharedTypes.Resources;

namespace ConfigurationManager.Framework.SharedTypes.Utilities
{
    public static class PathExtentions
    {
        public static string GetRelativePath(this DirectoryInfo directory, DirectoryInfo relativeDirectory)
        {
            var directoryFullName = directory.FullName;
            var relativeTofullname = relativeDirectory.FullName;
            return GetRelativePath(directoryFullName, relativeTofullname);
        }

        public static string GetRelativePath(this FileInfo directory, DirectoryInfo relativeDirectory)
        {
            var directoryFullName = directory.FullName;
            var relativeTofullname = relativeDirectory.FullName;
            return GetRelativePath(directoryFullName, relativeTofullname);
        }

        public static string GetRelativePath(this FileSystemInfo directory, DirectoryInfo relativeDirectory)
        {
            var directoryFullName = directory.FullName;
            var relativeTofullname = relativeDirectory.FullName;
            return GetRelativePath(directoryFullName, relativeTofullname);
        }

        public static string GetRelativePath(this FileSystemInfo directory, string relativeDirectory)
        {
            return GetRelativePath(directory.FullName, relativeDirectory);
        }

        public static string GetRelativePath(this DirectoryInfo directory, string relativeDirectory)
        {
            return GetRelativePath(directory.FullName, relativeDirectory);
        }

        public static string GetRelativePath(this FileInfo directory, string relativeDirectory)
        {
            return GetRelativePath(directory.FullName, relativeDirectory);
        }

        public static string GetRelativePath(string currentPath, string relativeSource)
        {
            // Null, empty or whitespace in either argument raises FileNotFoundException before any
            // comparison.
            if (string.IsNullOrEmpty(currentPath) || string.IsNullOrWhiteSpace(currentPath) || string.IsNullOrEmpty(relativeSource) || string.IsNullOrWhiteSpace(relativeSource))
                throw new FileNotFoundException(SharedTypesResources.PATH_NOT_EXIST);
            // The prefix test is case-sensitive, so a base differing only in letter case is
            // rejected.
            if (!currentPath.StartsWith(relativeSource))
                throw new Exception(string.Format(SharedTypesResources.RELETIVEPATH_ERROR, currentPath, relativeSource));
            // Skips the base plus one separator character, e.g. "C:\Data\Archive\a.txt" under
            // "C:\Data" gives "Archive\a.txt"; the base is expected without a trailing separator,
            // and currentPath must be longer than the base or Substring throws.
            return currentPath.Substring(relativeSource.Length + 1);
        }
    }
}
