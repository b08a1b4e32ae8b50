using System.IO;
using ConfigurationManager.Framework.SharedTypes.FileHandles;

namespace ConfigurationManager.Product.Business.Jobs.Helpers
{
    /// <summary>
    /// Copies a directory's files and, when copySubDirs is true, every folder below it, depth
    /// first. Missing destination folders are created along the way.
    /// </summary>
    public class FolderCopy
    {
        /// <summary>
        /// Helper method to copy all files and folders from source directory to target directory.
        /// </summary>
        /// <param name="sourceDirName">Source directory from where the copy has to take place</param>
        /// <param name="destDirName">Destination directory to which the files should copy</param>
        /// <param name="copySubDirs">true to copy the sub-folders</param>
        /// <param name="overWriteFiles">true to overwrite existing files</param>
        public static void Copy(string sourceDirName, string destDirName, bool copySubDirs, bool overWriteFiles)
        {
            // Get the subdirectories for the specified directory.
            var dir = new STDirectoryInfo(sourceDirName);
            var dirs = STIOHelper.GetDirectories(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                        + sourceDirName);
            }

            // If the destination directory doesn't exist, create it.
            if (!STIOHelper.DirectoryExists(destDirName))
            {
                // Created only when absent, so copying into an existing folder merges with what is
                // already there.
                STIOHelper.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            var files = dir.GetFiles();
            foreach (var file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                STIOHelper.CopyFile(file.OriginalPath, temppath, overWriteFiles);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (var subdir in dirs)
                {
                    // Each subfolder keeps its name under the destination and is copied with the
                    // same flags, so overWriteFiles applies at every depth.
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    Copy(subdir.FullName, temppath, copySubDirs, overWriteFiles);
                }
            }
        }
    }
}
