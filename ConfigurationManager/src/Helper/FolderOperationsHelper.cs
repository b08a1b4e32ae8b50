/*
 * Deletes a folder if it exists, optionally clearing the read-only attribute from its files first
 * so that Directory.Delete can remove them. A folder that doesn't exist is ignored without error.
 */
using System.IO;
using System.Security.AccessControl;

namespace ConfigurationManager.Helper;

public class FolderOperationsHelper
{
    public static void DeleteFolder(string folderPath, bool recursive, bool deleteReadOnlyFilesToo)
    {
        if (Directory.Exists(folderPath))
        {
            if (deleteReadOnlyFilesToo)
            {
                DeleteDiscardingReadOnlyTags(folderPath, recursive);
            }
            else
            {
                Delete(folderPath, recursive);
            }
        }
    }

    private static void Delete(string folderPath, bool recursive) => Directory.Delete(folderPath, recursive);

    private static void DeleteDiscardingReadOnlyTags(string folderPath, bool recursive)
    {
        RemoveReadOnlyAttribute(folderPath, recursive);
        Directory.Delete(folderPath, recursive);
    }

    /// <summary>
    /// When recursive is false, only top-level files are cleared, which matches a non-recursive
    /// delete. Only the ReadOnly bit is removed; the other attributes stay as they were.
    /// </summary>
    public static void RemoveReadOnlyAttribute(string folderPath, bool recursive)
    {
        var searchOption = SearchOption.TopDirectoryOnly;

        if (recursive)
        {
            searchOption = SearchOption.AllDirectories;
        }

        // The pattern covers files only, so directories keep their own attributes.
        var fileList = Directory.GetFiles(folderPath, "*.*", searchOption);

        foreach (var filePath in fileList)
        {
            var attribute = File.GetAttributes(filePath);
            File.SetAttributes(filePath, attribute & ~FileAttributes.ReadOnly);
        }
    }
}
