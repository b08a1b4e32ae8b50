/*
 * Copies a folder tree from the archive either into the installation or into the migration folder,
 * as job arguments direct. Commit reads location, filter, change-detection and text-replacement
 * arguments into one FolderCopyArguments. That object also carries the archived and current server
 * names for the replacement step. The OverwriteTarget argument and the current operation decide
 * between FolderHelper.CopyDirectories and MigrationFilesHelper.CopyFolderToMigrationFolder. The
 * number of copied files is then logged. Aggregate exceptions are rethrown as a single exception,
 * while a missing directory becomes an error response.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using ConfigurationManager.Product.Business.Jobs.UpgradeHelpers;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Exceptions;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Product.Business.Jobs.Helpers;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    public class FileWriter : WriterJobBase
    {

        #region Constructors
        public FileWriter(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        #endregion

        #region Methods

        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            try
            {
                // Without arguments the job cannot know what to copy and returns error CME11300.
                if (Arguments != null)
                {
                    string relativeDir = Extensions.Extensions.GetArgumentValue(Arguments, "Location");
                    string subDirFilter = Extensions.Extensions.GetArgumentValue(Arguments, "SubDirectoriesToFilter");
                    bool subDirFilterOut = Extensions.Extensions.GetArgumentBooleanValue(Arguments, "FilterOutSubDirectories", false);

                    // Each filter is a semicolon-separated list paired with a flag that chooses
                    // whether matching items are excluded or kept.
                    string fileExtFilter = Extensions.Extensions.GetArgumentValue(Arguments, "FileExtensionsToFilter");
                    bool fileExtFilterOut = Extensions.Extensions.GetArgumentBooleanValue(Arguments, "FilterOutFileExtensions", false);
                    string fileFilter = Extensions.Extensions.GetArgumentValue(Arguments, "FilesToFilter");
                    bool filesFilterOut = Extensions.Extensions.GetArgumentBooleanValue(Arguments, "FilterOutFiles", false);

                    string changedFilterFolders = Extensions.Extensions.GetArgumentValue(Arguments, "CopyOnlyOnChangeFolders");
                    bool useMD5Hash = Extensions.Extensions.GetArgumentBooleanValue(Arguments, "UseMD5Hash", false);
                    // The ManifestFile argument value is stored in baseDirectory and passed on as
                    // FileChangedFilter.ManifestFile.
                    string baseDirectory = Extensions.Extensions.GetArgumentValue(Arguments, "ManifestFile");

                    bool overwriteTarget = Extensions.Extensions.GetArgumentBooleanValue(Arguments, "OverwriteTarget", false);

                    bool updateFilename = Extensions.Extensions.GetArgumentBooleanValue(Arguments, "UpdateFilename", false);
                    bool replaceContents = Extensions.Extensions.GetArgumentBooleanValue(Arguments, "ReplaceContents", false);
                    List<string> replaceValueList = Extensions.Extensions.GetArgumentAllValues(Arguments, "ReplaceValue");
                    string replaceFileFilter = Extensions.Extensions.GetArgumentValue(Arguments, "ReplaceFileExtensionFilter");
                    string destDirectoryOverride = Extensions.Extensions.GetArgumentValue(Arguments, "DestinationFolderOverride");

                    Framework.SharedTypes.Classes.ConfigurationModel.ComponentCollection<Component> sourceComponentCollection = ComponentCollectionHelper.GetComponentCollectionFromFile(archiveFilePath, "ComponentCollection.json");

                    // The server name recorded in the archive's OS component is the source value
                    // for replacements, and the local computer name is the destination value.
                    string sourceServerName = GetComponent(sourceComponentCollection, Constants.OsJobName).ComponentItems.First().Attributes.SingleOrDefault(p => p.Name.Equals(Constants.OsAttributeServerName)).Value;
                    string destinationServerName = EnterpriseUtilities.GetComputerName();

                    int filesCopies = 0;

                    FolderCopyArguments args = new FolderCopyArguments()
                    {
                        SourceDirectory = Path.Combine(archiveFilePath, relativeDir),
                        DestinationDirectory = String.IsNullOrEmpty(destDirectoryOverride) ? Path.Combine(InstallationPath, relativeDir) : Path.Combine(InstallationPath, destDirectoryOverride),
                        FilterArguments =
                        {
                            SubDirectoriesToFilter =
                            {
                                ItemsToFilter = !String.IsNullOrEmpty(subDirFilter.Trim()) ? subDirFilter.Split(';').ToList() : null,
                                FilterOut = subDirFilterOut
                            },
                            FileExtensionsToFilter =
                            {
                                ItemsToFilter = !String.IsNullOrEmpty(fileExtFilter.Trim()) ? fileExtFilter.Split(';').ToList() : null,
                                FilterOut = fileExtFilterOut
                            },
                            FilesToFilter =
                            {
                                ItemsToFilter = !String.IsNullOrEmpty(fileFilter.Trim()) ? fileFilter.Split(';').ToList() : null,
                                FilterOut = filesFilterOut
                            },
                            FileChangedFilter =
                            {
                                FoldersToCopyOnChange = !String.IsNullOrEmpty(changedFilterFolders.Trim()) ? changedFilterFolders.Split(';').ToList() : null,
                                UseMD5Hash = useMD5Hash,
                                ManifestFile = baseDirectory
                            }
                        },
                        UpdateFilename = updateFilename,
                        ReplaceContents = replaceContents,
                        ReplaceFileList = replaceValueList,
                        ReplaceFileFilter = replaceFileFilter,
                        SourceServerName = sourceServerName,
                        DestinationServerName = destinationServerName
                    };

                    // With no OverwriteTarget argument, an upgrade goes to the migration folder,
                    // an install copies straight into the installation, and any other operation
                    // copies nothing. If the argument is present, true copies directly and false
                    // goes to migration, whatever the operation.
                    if (!Extensions.Extensions.HasArgument(Arguments, "OverwriteTarget"))
                    {
                        if (this.Operation == ConfigurationManagerUseCases.Upgrade)
                        {
                            // Copying data to Migration
                            MigrationFilesHelper.CopyFolderToMigrationFolder(archiveFilePath, args, this.Name, true, ref filesCopies, cts);
                        }
                        else if (this.Operation == ConfigurationManagerUseCases.Install)
                        {
                            // Restore Archive
                            var helper = new FolderHelper();
                            // The file count is the number of entries returned by CopyDirectories.
                            filesCopies = helper.CopyDirectories(this.Name, args, cts).Count;
                        }

                    }
                    else
                    {
                        if (overwriteTarget)
                        {
                            var helper = new FolderHelper();
                            filesCopies = helper.CopyDirectories(this.Name, args, cts).Count;

                        }
                        else
                        {
                            // When OverwriteTarget is explicitly false, the installed files are
                            // kept and the archive copy is parked in the migration folder.
                            MigrationFilesHelper.CopyFolderToMigrationFolder(archiveFilePath, args, this.Name, true, ref filesCopies, cts);
                        }
                    }

                    // The log always names args.DestinationDirectory, even when the files went to
                    // the migration folder.
                    NotificationHelper.WriteToLog("{0} job has copied {1} files to {2}".FormatWith(this.Name, filesCopies, args.DestinationDirectory), Name, "", "", this.GetType().ToString());

                }
                else
                {
                    return NotificationHelper.NotifyError(ResXLocalization.GetString("CME11300").FormatWith(this.Name), Name, string.Empty, "CME11300", ResXLocalization.GetString("DIRECTORYCOPY"));

                }

            }
            catch (AggregateException aggEx)
            {
                // The inner messages are joined with no separator between them.
                var message = new StringBuilder();
                foreach (var ex in aggEx.InnerExceptions)
                {
                    message.Append(ex.Message);
                }

                // The aggregate is rethrown as a single exception, not returned as an error
                // response.
                throw new FileCopyAggregateException(message.ToString());
            }
            catch (DirectoryNotFoundException dirEx)
            {
                // A missing directory is reported with the OPERATION_CANCELED_EXCEPTION code and
                // returned as the job's error.
                return NotificationHelper.NotifyError(dirEx.Message, Name, string.Empty, Constants.OPERATION_CANCELED_EXCEPTION, Name);
            }

            return ErrorResponse.NoError;
        }

        #endregion
    }

}
