using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using System.Xml.Serialization;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using System.Threading;

namespace ConfigurationManager.Business.Utilities
{
    /// <summary>
    /// Contract for the backup-archive helper. The progress delegate type is declared on ZipHelper,
    /// so this interface depends on that class. Several members hold state across calls: the three
    /// path properties and the loaded flag.
    /// </summary>
    public interface IZipHelper
    {
        /// <summary>
        /// Current path to extracted archive
        /// </summary>
        string ExtractedArchivePath { get; set; }

        /// <summary>
        /// Current path to archive file
        /// </summary>
        string ArchiveFilePath { get; set; }

        /// <summary>
        /// current folder to archive
        /// </summary>
        string FolderToBeArchived { get; set; }

        /// <summary>
        /// True if current archive is loaded, otherwise false
        /// </summary>
        bool IsArchiveLoaded { get; }
        /// <summary>
        /// Delegate to archive progress
        /// </summary>
        ZipHelper.ArchiveProgressDelegate ArchiveProgress { get; set; }

        /// <summary>
        /// Resets all cached paths
        /// </summary>
        void ResetArchivePaths();

        /// <summary>
        /// Returns a new archive information class containing archive details and contents
        /// </summary>
        ArchiveDetails GetArchiveInformation(string archiveFile);

        /// <summary>
        /// Returns a new archive information class containing archive details and contents
        /// </summary>
        ArchiveDetails GetArchiveDetails(string archiveFile);

        /// <summary>
        /// Returns system information model for SU from the archive components that are passed in
        /// </summary>
        /// <param name="componentCollection">Archive component collection</param>
        /// <returns>System information  model</returns>
        SystemInformation GetSystemInformationFromArchiveComponents(ComponentCollection<Component> componentCollection);

        /// <summary>
        /// Extracts the specified files from specified archive
        /// </summary>
        /// <param name="archivePath">Archive path to extract from</param>
        /// <param name="fileNames">files to extract</param>
        /// <returns>Location of extracted archive</returns>
        string ExtractFromArchive(string archivePath, List<string> fileNames);

        /// <summary>
        /// Extracts All files belonging to the specified archive
        /// </summary>
        /// <param name="archivePath">Path to the archive file to extract contents from </param>
        /// <param name="cts"></param>
        /// <returns>Location of extracted archive</returns>
        string ExtractArchive(string archivePath, CancellationToken cts);

        /// <summary>
        /// Extracts All files belonging to the specified archive
        /// </summary>
        /// <param name="archivePath">Path to the archive file to extract contents from </param>
        /// <param name="extractToPath">[Optional] Path to the directory where archive contents should be extracted to. When this is not specified, the archive is extracted to a temporary directory.</param>
        /// <param name="cts">cancellation token</param>
        /// <returns>Location of extracted archive</returns>
        string ExtractArchive(string archivePath, string extractToPath, CancellationToken cts);

        /// <summary>
        /// Adds given file paths, preserving their file hierarchy in the archive.
        /// </summary>
        /// <param name="archivePath"></param>
        /// <param name="filepaths"></param>
        void AddFiles(string archivePath, IEnumerable<string> filepaths); 

        /// <summary>
        /// Updates given file paths. Directories are added without prserving the file hierarchy on file system. All files are added to archive root.
         /// </summary>
        /// <param name="archivePath"></param>
        /// <param name="filepaths"></param>
        void UpdateFilesInRoot(string archivePath, IEnumerable<string> filepaths); 
        
        /// <summary>
        /// Updates given file paths. Directories are added without prserving the file hierarchy on file system. All files are added to archive root.
        /// </summary>
        /// <param name="filepaths"></param>
        void UpdateFilesInRoot(IEnumerable<string> filepaths);

        /// <summary>
        /// Creates a new archive from the specified directory
        /// </summary>
        /// <param name="folderPath">Path to the directory to archive</param>
        /// <param name="fileName">File name for the archive</param>
        /// <param name="cts">Cancellation Token</param>
        /// <returns>True for success, false if cancelled</returns>
        bool CreateArchive(string folderPath, string fileName, CancellationTokenSource cts);

        /// <summary>
        /// Single-file variant of ExtractFromArchive. It takes one name instead of a list and
        /// returns a string.
        /// </summary>
        string ExtractFromArchive(string archivePath, string fileName);

        /// <summary>
        /// Like the overloads below, this takes no archive path argument.
        /// </summary>
        void UpdateArchive(string directoryPathInArchive, List<string> filestoUpload);

        /// <summary>
        /// Parameter order differs from AddFiles(archivePath, filepaths): here the file list comes
        /// first.
        /// </summary>
        void AddFiles(IEnumerable<string> filepaths, string dirPath);
        /// <summary>
        /// Also takes no archive path argument.
        /// </summary>
        void RemoveFile(string fileName, string dirPath);

        string ExtractFile(string fileName, string extractPath);

        /// <summary>
        /// Takes the archive path, a file name within it, a component name and an attribute name,
        /// and returns the value as a string.
        /// </summary>
        string GetArchiveComponentAttribute(string archivePath, string componentCollectionFile, string componentName, string attributeName);
    }
}
