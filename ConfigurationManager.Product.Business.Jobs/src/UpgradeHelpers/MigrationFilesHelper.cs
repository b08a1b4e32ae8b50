using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System;
using System.IO;
using System.Threading;
using STIOHelper = ConfigurationManager.Framework.SharedTypes.FileHandles.STIOHelper;

namespace ConfigurationManager.Product.Business.Jobs.UpgradeHelpers
{
    /// <summary>
    /// Helper class to copy files and folders to migration folder
    /// </summary>
    public class MigrationFilesHelper
    {
        /// <summary>
        /// Temporary folder where some files will be copied
        /// </summary>
        public const string MigrationFolderName = "CM Migration Files";

        /// <summary>
        /// Full path of migreation folder
        /// </summary>
        public static string MigrationFolderPath
        {
            // Reading this property has a side effect: the folder is created whenever it is
            // missing. The path is resolved once and then cached for the process.
            get
            {
                if (string.IsNullOrEmpty(_migrationFolderPath))
                {
                    _migrationFolderPath = GetMigrationFolderPath();
                }

                if (!Directory.Exists(_migrationFolderPath))
                {
                    Directory.CreateDirectory(_migrationFolderPath);
                }

                return _migrationFolderPath;
            }
            private set
            {
                _migrationFolderPath = value;
            }
        }

        /// <summary>
        /// An empty string means the path has not been resolved yet.
        /// </summary>
        private static string _migrationFolderPath = "";

        /// <summary>
        /// Copy file to the migration folder.
        /// 
        /// Difference from the CopyFolder is, that folder will be preserved in the destination,
        /// for example: if you copy file "C:\\folder1\folder2\file1.txt" with sourceDirRoot = "C:\", destinationFolder="folderToBackup\folder1\folder2" ,
        /// the folder with destinationFolder is copied to the migration folder e.g. to "C:\Migration Folder\folderToBackup\folder1\folder2"
        /// </summary>
        /// <param name="sourceFileRoot">Source directory root e.g. "C:\Program Files (x86)\Document Tracking\Active Client"</param>
        /// <param name="sourceDirFullName">Source file full file name e.g. "C:\Program Files (x86)\Document Tracking\Active Client\entity.dat"</param>
        /// <param name="folderInMigrationFolder">Relative path of the source e.g. "\Active Client" will place the file to "C:\Active Client"</param>
        /// 
        /// <example >
        /// <code>
        /// 
        /// string sourceFileRoot = @"C:\";
        /// string sourceFileFullName = @"C:\Document Tracking 4.6\Active Client\entity.dat";
        /// string folderInMigrationFolder = @"Document Tracking 4.6\Active Client";
        /// string migrationbaseFolder = @"D:\Migration\";
        /// 
        /// MigrationFilesHelper.CopyFileToMigrationFolder(sourceFileRoot, sourceFileFullName, folderInMigrationFolder);
        /// 
        /// the file will be copied to "D:\Migration\Document Tracking 4.6\Active Client\entity.dat".
        /// 
        /// </code>
        /// </example>
        /// 
        public static void CopyFileToMigrationFolder(string sourceFileRoot, string sourceFileFullName, string folderInMigrationFolder)
        {
            //  FolderToBackup = "Document Tracking 4.6\Active Client"
            // sourceFilePath = "C:\Document Tracking 4.6\Active Client\entity.dat"
            string sourceFolder = Path.GetDirectoryName(sourceFileFullName);

            // Ex .: "Document-Tracking-4.6-Active-Client"
            // //         \\ occurences are replaced with - and The output would be "Document-Tracking-4.6-Active-Client"
            string folderNameInMigrationFolder = folderInMigrationFolder.Replace(Path.DirectorySeparatorChar, '-').Replace(Path.AltDirectorySeparatorChar, '-');

            //  sourceFolder = "C:\Document-Tracking-4.6\Active Client\"
            //       the source root is replaced with the migration folder path
            string destPath = sourceFolder.Replace(sourceFileRoot, Path.Combine(MigrationFolderPath, folderNameInMigrationFolder));

            // Copies with overwrite off, unlike CopyFolderToMigrationFolder, which overwrites. The
            // destination path is built with string.Replace, which is case-sensitive and replaces
            // every occurrence of the root. Example: root "C:\", file "C:\A\B\f.dat", folder "A\B"
            // gives the name "A-B" and the destination "<migration>\A-B\A\B".
            CopyFile(sourceFileFullName, destPath, false);
        }

        /// <summary>
        /// Copy a folder to the migration folder.
        /// 
        /// Difference from the CopyFolder is, that folder will be preserved in the destination,
        /// for example: 
        /// if you copy folder "C:\Document-Tracking-4.6\Active Client" with sourceDirRoot = "C:\", destinationFolder="FolderName" ,
        /// the folder with destinationFolder is copied to the migration folder e.g. to "C:\Migration Folder\FolderName\Document-Tracking-4.6\Active Client"
        /// </summary>
        /// <param name="sourceDirRoot">Source directory root e.g. "C:\Program Files (x86)\Document Tracking\Active Client"</param>
        /// <param name="sourceDirFullName">Source folder full file name</param>
        /// <param name="folderInMigrationFolder">Relative path of the source e.g. "\Active Client" will place the file to "C:\Active Client"</param>
        /// <param name="recursive">indicates wheather to copy subfolders or not</param>
        /// 
        /// <example >
        /// <code>
        /// 
        /// string sourceDirRoot = @"C:\";
        /// string sourceDirFullName = @"C:\Document Tracking 4.6\Active Client";
        /// string folderInMigrationFolder = @"Document Tracking 4.6\Active Client";
        /// string migrationbaseFolder = @"D:\Migration\";
        /// 
        /// MigrationFilesHelper.CopyFolderToMigrationFolder(sourceDirRoot, sourceDirFullName, folderInMigrationFolder);
        /// 
        /// the folder will be copied to "D:\Migration\Document Tracking 4.6\Active Client"
        /// 
        /// </code>
        /// </example>
        /// 
        public static void CopyFolderToMigrationFolder(string sourceDirRoot,
                                                        string sourceDirFullName,
                                                        string folderInMigrationFolder,
                                                        bool recursive,
                                                        ref int numberOfFilesCopied)
        {
            // Ex .: "Document-Tracking-4.6-Active-Client"
            // //         \\ occurences are replaced with - and The output would be "Document-Tracking-4.6-Active-Client"
            string folderNameInMigrationFolder = folderInMigrationFolder.Replace(Path.DirectorySeparatorChar, '-').Replace(Path.AltDirectorySeparatorChar, '-');

            // The separators in the folder name are flattened to '-', so "A\B" becomes a single
            // folder "A-B" directly under the migration folder.
            CopyDirectory(sourceDirRoot, sourceDirFullName, folderNameInMigrationFolder, recursive, true, ref numberOfFilesCopied);
        }

        /// <summary>
        /// Overrided function introduced for performance improvement
        /// 
        /// Copies a folder to the migration folder.
        /// 
        /// Difference from the CopyFolder is, that folder will be preserved in the destination,
        /// for example: 
        /// if you copy folder "C:\Document-Tracking-4.6\Active Client" with sourceDirRoot = "C:\", destinationFolder="FolderName" ,
        /// the folder with destinationFolder is copied to the migration folder e.g. to "C:\Migration Folder\FolderName\Document-Tracking-4.6\Active Client"
        /// </summary>
        /// <param name="sourceDirRoot">Source directory root e.g. "C:\Program Files (x86)\Document Tracking\Active Client"</param>
        /// <param name="inputs">folder copy arguments holding the source directory</param>
        /// <param name="folderInMigrationFolder">Relative path of the source e.g. "\Active Client" will place the file to "C:\Active Client"</param>
        /// <param name="recursive">indicates wheather to copy subfolders or not</param>
        /// <param name="numberOfFilesCopied">counter to keep track of number of files copied</param>
        /// <param name="cts">cancellation token</param>
        /// 
        /// <example >
        /// <code>
        /// 
        /// string sourceDirRoot = @"C:\";
        /// string sourceDirFullName = @"C:\Document Tracking 4.6\Active Client";
        /// string folderInMigrationFolder = @"Document Tracking 4.6\Active Client";
        /// string migrationbaseFolder = @"D:\Migration\";
        /// 
        /// MigrationFilesHelper.CopyFolderToMigrationFolder(sourceDirRoot, sourceDirFullName, folderInMigrationFolder);
        /// 
        /// the folder will be copied to "D:\Migration\Document Tracking 4.6\Active Client"
        /// 
        /// </code>
        /// </example>
        /// 
        public static void CopyFolderToMigrationFolder(string sourceDirRoot,
                                                        FolderCopyArguments inputs,
                                                        string folderInMigrationFolder,
                                                        bool recursive,
                                                        ref int numberOfFilesCopied, CancellationTokenSource cts)
        {
            // Ex .: "Document-Tracking-4.6-Active-Client"
            // //         \\ occurences are replaced with - and The output would be "Document-Tracking-4.6-Active-Client"
            string folderNameInMigrationFolder = folderInMigrationFolder.Replace(Path.DirectorySeparatorChar, '-').Replace(Path.AltDirectorySeparatorChar, '-');

            //  sourceFolder = "C:\Document-Tracking-4.6\Active Client\"
            //       the source root is replaced with the migration folder path
            string destPath = inputs.SourceDirectory.Replace(sourceDirRoot, Path.Combine(MigrationFolderPath, folderNameInMigrationFolder));

            // The caller's inputs object is changed: its destination is set to the mapped
            // migration path.
            inputs.DestinationDirectory = destPath;
            FolderHelper folderHelper = new FolderHelper();
            // The counter is replaced by the count returned here, not added to as in the other
            // overload. The unflattened folderInMigrationFolder is passed on.
            numberOfFilesCopied = folderHelper.CopyDirectories(folderInMigrationFolder, inputs, cts).Count;
        }

        /// <summary>
        /// DeleteFolderRecursive
        /// </summary>
        /// <param name="baseDir"></param>
        private static void DeleteFolderRecursive(DirectoryInfo baseDir)
        {
            // Attributes are reset so that read-only or hidden flags do not stop the delete. Child
            // folders are handled depth-first before this folder is removed.
            baseDir.Attributes = System.IO.FileAttributes.Normal;

            foreach (DirectoryInfo childDir in baseDir.GetDirectories())
            {
                DeleteFolderRecursive(childDir);
            }

            foreach (FileInfo file in baseDir.GetFiles())
            {
                // Read-only files are cleared first so the recursive delete below can remove them.
                file.IsReadOnly = false;
            }

            baseDir.Delete(true);
        }

        /// <summary>
        /// Removes all files and folder issde the MigrationFolder
        /// </summary>
        public static void ClearMigrationFolder()
        {
            // Every failure is swallowed, so the folder may be left partly deleted and the caller
            // is not told.
            try
            {
                // The getter creates the folder when absent, so this check normally holds. The
                // migration folder itself is then deleted and recreated on the next read of
                // MigrationFolderPath.
                if (Directory.Exists(MigrationFolderPath))
                {
                    DeleteFolderRecursive(new DirectoryInfo(MigrationFolderPath));
                }
            }
            catch { }
        }

        /// <summary>
        /// Attempts to construct the migration folder path where the installer exists.
        /// The path should be =  "C:\Program Files (x86)\ApplicationName\CM Migration Files"
        /// </summary>
        private static string GetMigrationFolderPath()
        {
            // Uses the registry "Location" value of the current product version. If it is null,
            // Path.Combine throws ArgumentNullException.
            string migrationFolderParentPath = EnterpriseUtilities.GetProductRegValue(ProductIdentifier.CurrentProductVersion, "Location");

            return Path.Combine(migrationFolderParentPath, MigrationFolderName);
        }

        /// <summary>
        /// CopyDirectory
        /// </summary>
        /// <param name="sourceDirRoot"></param>
        /// <param name="sourceDirFullName"></param>
        /// <param name="folderNameInMigrationFolder"></param>
        /// <param name="recursive"></param>
        /// <param name="numberOfFilesCopied"></param>
        private static void CopyDirectory(string sourceDirRoot, string sourceDirFullName, string folderNameInMigrationFolder, bool recursive, bool overwrite, ref int numberOfFilesCopied)
        {
            // Both paths must be non-empty before any copying starts.
            if (string.IsNullOrEmpty(sourceDirFullName) || string.IsNullOrEmpty(sourceDirRoot))
            {
                throw new ApplicationException(string.Format("CopyDirectory: {0} or {1} is null or empty", "sourceDirRoot", "sourceDirFullName"));
            }

            var sourceDir = new STDirectoryInfo(sourceDirFullName);

            // replace the source folder root with destination folder root path
            string destPath = sourceDirFullName.Replace(sourceDirRoot, Path.Combine(MigrationFolderPath, folderNameInMigrationFolder));

            // A source folder that does not exist copies nothing and does not throw.
            if (sourceDir.Exists)
            {
                foreach (var fileInfo in sourceDir.GetFiles())
                {
                    CopyFile(fileInfo.FullName, destPath, overwrite);
                    // The counter is shared by ref across the recursion and counts each file after
                    // its copy returns.
                    numberOfFilesCopied++;
                }

                if (recursive)
                {
                    foreach (var childDir in sourceDir.GetDirectories())
                    {
                        CopyDirectory(sourceDirRoot, childDir.FullName, folderNameInMigrationFolder, recursive, overwrite, ref numberOfFilesCopied);
                    }
                }
            }
        }

        /// <summary>
        /// CopyFile
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="destPath"></param>
        private static void CopyFile(string filePath, string destPath, bool overwrite)
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(destPath))
            {
                throw new ApplicationException(string.Format("CopyFile: {0} or {1} is null or empty", filePath, destPath));
            }

            // The destination folder is created before the copy so that the file has a parent to
            // land in.
            STIOHelper.CreateDirectory(destPath);
            var fileInfo = new STFileInfo(filePath);
            // Trailing backslashes are trimmed before the file name is appended.
            string fileDestPath = Path.Combine(destPath.TrimEnd('\\'), fileInfo.Name);
            fileInfo.CopyTo(fileDestPath, overwrite);
        }
    }
}
