/*
 * A writer job that cleans a folder under the installation path according to named Arguments.
 * Commit does nothing and succeeds when there are no arguments at all. Otherwise GetInputs turns
 * the arguments into a FolderDeleteArguments with filter settings, and
 * FolderHelper.CleanDirectories performs the deletion and returns the files it removed. Those
 * files are optionally reported and logged one by one. After that, the target folder itself can be
 * removed recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using ConfigurationManager.Product.Business.Jobs.Writers;

namespace ConfigurationManager.Product.Business.Jobs.Cleaners
{
    public class FolderCleaner: WriterJobBase
    {
        public FolderCleaner(string jobNameSpace, string jobName, IList<Argument> arguments)
            :base(jobNameSpace, jobName, arguments)
        {

        }

        public FolderCleaner(string jobNameSpace, string jobName)
            :base(jobNameSpace, jobName, null) { }

        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            // With no arguments there is no Location, so there is nothing to clean.
            if (Arguments == null)
                return ErrorResponse.Success;

            FolderDeleteArguments inputs = GetInputs();
            FolderHelper folderHelper = new FolderHelper();
            List<STFileInfo> deletedFiles = folderHelper.CleanDirectories(Name, inputs, cts);
            // A null result skips the reporting, but the DeleteFolder step below still runs.
            if (deletedFiles != null && inputs.LogDeletes)
            {
                int count = 0;
                foreach (STFileInfo file in deletedFiles)
                {
                    count++;
                    // count is 1-based, so the last file reports n of n. For example, three
                    // deleted files report 1, 2 and 3 of 3.
                    NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("DELETING_FILE"), file.Name, count, deletedFiles.Count(), cts);
                    NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_CLEANING_FILE"), file.FullName), Name, file.Name, string.Empty, Name, LogType.Information);
                }
            }

            if (inputs.DeleteFolder)
            {
                // This removes the whole folder recursively, including any files the filters kept
                // during the cleaning.
                STIOHelper.DeleteDirectory(inputs.DirectoryToClean, true);
            }

            return ErrorResponse.Success;
        }

        FolderDeleteArguments GetInputs()
        {
            FolderDeleteArguments inputs = new FolderDeleteArguments();
            // Single throws InvalidOperationException when Location is missing or appears twice.
            // The SingleOrDefault lookups below return null when a name is absent but throw on
            // duplicates. All name matches are case-sensitive.
            Argument location = Arguments.Single(p => p.Name.Equals("Location"));
            // Path.Combine drops InstallationPath when Location is rooted. For example, "C:\App"
            // plus "Logs" gives "C:\App\Logs", while "D:\Logs" stays "D:\Logs".
            inputs.DirectoryToClean = Path.Combine(InstallationPath, location.Value);
            Argument deleteFolder = Arguments.SingleOrDefault(p => p.Name.Equals("DeleteFolder"));
            Argument logDeletes = Arguments.SingleOrDefault(p => p.Name.Equals("LogDeletes"));
            // Convert.ToBoolean accepts "true" or "false" in any case and throws FormatException
            // on other text. A flag that is absent means false.
            inputs.DeleteFolder = (deleteFolder != null) ? Convert.ToBoolean(deleteFolder.Value) : false;
            inputs.LogDeletes = (logDeletes != null) ? Convert.ToBoolean(logDeletes.Value) : false;

            Argument subDirectoriesToFilter = Arguments.SingleOrDefault(p => p.Name.Equals("SubDirectoriesToFilter"));
            Argument filterOutSubDirectories = Arguments.SingleOrDefault(p => p.Name.Equals("FilterOutSubDirectories"));
            Argument fileExtensionsToFilter = Arguments.SingleOrDefault(p => p.Name.Equals("FileExtensionsToFilter"));
            Argument filterOutFileExtensions = Arguments.SingleOrDefault(p => p.Name.Equals("FilterOutFileExtensions"));
            Argument filesToFilter = Arguments.SingleOrDefault(p => p.Name.Equals("FilesToFilter"));
            Argument filterOutFiles = Arguments.SingleOrDefault(p => p.Name.Equals("FilterOutFiles"));
            Argument useMD5Hash = Arguments.SingleOrDefault(p => p.Name.Equals("UseMD5Hash"));
            Argument disableMD5Logging = Arguments.SingleOrDefault(p => p.Name.Equals("DisableMD5Logging"));
            Argument ignoreMD5HashValue = Arguments.SingleOrDefault(p => p.Name.Equals("IgnoreMD5HashValue"));
            Argument manifestFile = Arguments.SingleOrDefault(p => p.Name.Equals("ManifestFile"));
            // The value is split on ';' without trimming the parts. "bin;obj" gives ["bin","obj"],
            // and "bin;" gives ["bin",""]. A blank value leaves the list null, which means no
            // subdirectory filter.
            inputs.FilterArguments.SubDirectoriesToFilter.ItemsToFilter = (subDirectoriesToFilter != null) ? (!string.IsNullOrEmpty(subDirectoriesToFilter.Value.Trim())) ? subDirectoriesToFilter.Value.Split(';').ToList() : null : null;
            inputs.FilterArguments.SubDirectoriesToFilter.FilterOut = (filterOutSubDirectories != null) ? Convert.ToBoolean(filterOutSubDirectories.Value) : false;
            inputs.FilterArguments.FileExtensionsToFilter.ItemsToFilter = (fileExtensionsToFilter != null) ? (!string.IsNullOrEmpty(fileExtensionsToFilter.Value.Trim())) ? fileExtensionsToFilter.Value.Split(';').ToList() : null : null;
            inputs.FilterArguments.FileExtensionsToFilter.FilterOut = (filterOutFileExtensions != null) ? Convert.ToBoolean(filterOutFileExtensions.Value) : false;
            inputs.FilterArguments.FilesToFilter.ItemsToFilter = (filesToFilter != null) ? (!string.IsNullOrEmpty(filesToFilter.Value.Trim())) ? filesToFilter.Value.Split(';').ToList() : null : null;
            inputs.FilterArguments.FilesToFilter.FilterOut = (filterOutFiles != null) ? Convert.ToBoolean(filterOutFiles.Value) : false;
            inputs.FilterArguments.FileChangedFilter.UseMD5Hash = (useMD5Hash != null) ? Convert.ToBoolean(useMD5Hash.Value) : false;
            inputs.FilterArguments.FileChangedFilter.DisableMD5Logging = (disableMD5Logging != null) ? Convert.ToBoolean(disableMD5Logging.Value) : false;
            inputs.FilterArguments.FileChangedFilter.IgnoreMD5HashValue = (ignoreMD5HashValue != null) ? Convert.ToBoolean(ignoreMD5HashValue.Value) : false;
            // When ManifestFile is absent it becomes an empty string, not null.
            inputs.FilterArguments.FileChangedFilter.ManifestFile = (manifestFile != null) ? manifestFile.Value : "";
            inputs.FilterArguments.FileChangedFilter.InstallationPath = InstallationPath;
            // The product details are filled in even when UseMD5Hash is false.
            inputs.FilterArguments.FileChangedFilter.ProductName = EnterpriseUtilities.GetProductName();
            inputs.FilterArguments.FileChangedFilter.ProductVersion = EnterpriseUtilities.GetInstalledCymeviaVersionString();
            inputs.FilterArguments.FileChangedFilter.ProductLanguage = EnterpriseUtilities.GetProductRegValue("LangPack", "CultureInfoName");
            return inputs;
        }

    }
}
