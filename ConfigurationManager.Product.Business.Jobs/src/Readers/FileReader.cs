/*
 * Collects files from a folder of the product installation into the job's required component.
 * Execute lists the filtered files through FolderHelper.GetFiles and adds one processed item per
 * file, recording its disk space and sending a progress status after each one. Commit copies the
 * same filtered set through FolderHelper.CopyDirectories to the same relative location under the
 * archive path. It records each copied file as an item with a "Source" attribute. Both paths build
 * their inputs with GetInputs, which combines the job's named arguments with product details from
 * the "Product Information" component; Commit then adds the destination directory.
 */
namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Constants;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Framework.SharedTypes.FileHandles;
    using ConfigurationManager.Product.Business.Jobs.Exceptions;
    using ConfigurationManager.Product.Business.Jobs.Localization;
    using ConfigurationManager.Product.Business.Jobs.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Job type FileReader
    /// </summary>
    public class FileReader : ReaderJobBase
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="FileReader"/> class.
        /// </summary>
        /// <param name="jobNameSpace">The job namespace.</param>
        /// <param name="jobName">The job name.</param>
        /// <param name="arguments">The arguments.</param>
        public FileReader(string jobNameSpace, string jobName, IList<ConfigurationManager.Business.Core.Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileReader"/> class.
        /// </summary>
        /// <param name="jobNameSpace">The job namespace.</param>
        /// <param name="jobName">The job name.</param>
        public FileReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        /// <summary>
        /// Gets the inputs.
        /// </summary>
        /// <param name="componentCollection">The component collection.</param>
        /// <returns>The argument values.</returns>
        private FolderCopyArguments GetInputs(ComponentCollection<Component> componentCollection)
        {
            // Get input parameters.
            Component productInfoComponent = componentCollection.Components.First(c => c.Type == "Product Information");
            // Location is mandatory: Single throws if it is missing or appears twice. The optional
            // arguments use SingleOrDefault, which gives null when absent but still throws on
            // duplicates. Name matching is case-sensitive.
            ConfigurationManager.Business.Core.Argument locationArgument = this.Arguments.Single(p => p.Name.Equals("Location"));
            ConfigurationManager.Business.Core.Argument subDirectoriesToFilterArgument = this.Arguments.SingleOrDefault(p => p.Name.Equals("SubDirectoriesToFilter"));
            ConfigurationManager.Business.Core.Argument filterOutSubDirectoriesArgument = this.Arguments.SingleOrDefault(p => p.Name.Equals("FilterOutSubDirectories"));
            ConfigurationManager.Business.Core.Argument fileExtensionsToFilterArgument = this.Arguments.SingleOrDefault(p => p.Name.Equals("FileExtensionsToFilter"));
            ConfigurationManager.Business.Core.Argument filterOutFileExtensionsArgument = this.Arguments.SingleOrDefault(p => p.Name.Equals("FilterOutFileExtensions"));
            ConfigurationManager.Business.Core.Argument filesToFilterArgument = this.Arguments.SingleOrDefault(p => p.Name.Equals("FilesToFilter"));
            ConfigurationManager.Business.Core.Argument filterOutFilesArgument = this.Arguments.SingleOrDefault(p => p.Name.Equals("FilterOutFiles"));
            ConfigurationManager.Business.Core.Argument copyOnlyOnChangeFolderArgument = this.Arguments.SingleOrDefault(p => p.Name.Equals("CopyOnlyOnChangeFolders"));
            ConfigurationManager.Business.Core.Argument useMD5HashArgument = this.Arguments.SingleOrDefault(p => p.Name.Equals("UseMD5Hash"));
            // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
            // FormatException for other text; a missing argument means false.
            bool useMD5 = useMD5HashArgument != null ? Convert.ToBoolean(useMD5HashArgument.Value) : false;
            ConfigurationManager.Business.Core.Argument manifestFileArg = this.Arguments.SingleOrDefault(p => p.Name.Equals("ManifestFile"));

            FolderCopyArguments folderArgument = new FolderCopyArguments();
            // Location is treated as relative to the installation, so InstallationPath "C:\App"
            // with Location "Config" gives "C:\App\Config". If Location is rooted, Path.Combine
            // discards InstallationPath.
            folderArgument.SourceDirectory = Path.Combine(this.InstallationPath, locationArgument.Value);
            // A semicolon-separated value becomes a list, so "bin;obj" gives ["bin","obj"]. A
            // missing argument, or a value that is empty or only whitespace, gives null. Entries
            // are not trimmed, so "bin; obj" keeps " obj" with its leading space.
            folderArgument.FilterArguments.SubDirectoriesToFilter.ItemsToFilter = subDirectoriesToFilterArgument != null ? (string.IsNullOrEmpty(subDirectoriesToFilterArgument.Value.Trim()) ? null : subDirectoriesToFilterArgument.Value.Split(new char[] { ';' }).ToList()) : null;
            // The FilterOut flags default to false when their argument is absent; their effect on
            // the item lists is decided inside FolderHelper.
            folderArgument.FilterArguments.SubDirectoriesToFilter.FilterOut = filterOutSubDirectoriesArgument != null ? Convert.ToBoolean(filterOutSubDirectoriesArgument.Value) : false;
            folderArgument.FilterArguments.FileExtensionsToFilter.ItemsToFilter = fileExtensionsToFilterArgument != null ? (string.IsNullOrEmpty(fileExtensionsToFilterArgument.Value.Trim()) ? null : fileExtensionsToFilterArgument.Value.Split(new char[] { ';' }).ToList()) : null;
            folderArgument.FilterArguments.FileExtensionsToFilter.FilterOut = filterOutFileExtensionsArgument != null ? Convert.ToBoolean(filterOutFileExtensionsArgument.Value) : false;
            folderArgument.FilterArguments.FilesToFilter.ItemsToFilter = filesToFilterArgument != null ? (string.IsNullOrEmpty(filesToFilterArgument.Value.Trim()) ? null : filesToFilterArgument.Value.Split(new char[] { ';' }).ToList()) : null;
            folderArgument.FilterArguments.FilesToFilter.FilterOut = filterOutFilesArgument != null ? Convert.ToBoolean(filterOutFilesArgument.Value) : false;
            // Folders copied only on change follow the same rule: split on ';', or null when the
            // argument is absent or blank.
            folderArgument.FilterArguments.FileChangedFilter.FoldersToCopyOnChange = copyOnlyOnChangeFolderArgument != null ? (string.IsNullOrEmpty(copyOnlyOnChangeFolderArgument.Value.Trim()) ? null : copyOnlyOnChangeFolderArgument.Value.Split(new char[] { ';' }).ToList()) : null;
            folderArgument.FilterArguments.FileChangedFilter.UseMD5Hash = useMD5;
            // An absent manifest argument becomes an empty string rather than null.
            folderArgument.FilterArguments.FileChangedFilter.ManifestFile = manifestFileArg != null ? manifestFileArg.Value : String.Empty;
            // The change filter gets the installation path and product identity so FolderHelper
            // can place the change comparison in context.
            folderArgument.FilterArguments.FileChangedFilter.InstallationPath = this.InstallationPath;
            // The first item of the "Product Information" component must already exist and carry
            // ProductName, ProductVersion and CultureInfoName attributes. Otherwise First throws
            // InvalidOperationException, so that component has to be filled before this job runs.
            folderArgument.FilterArguments.FileChangedFilter.ProductName = productInfoComponent.ComponentItems.First().Attributes.First(a => a.Name == "ProductName").Value;
            folderArgument.FilterArguments.FileChangedFilter.ProductVersion = productInfoComponent.ComponentItems.First().Attributes.First(a => a.Name == "ProductVersion").Value;
            folderArgument.FilterArguments.FileChangedFilter.ProductLanguage = productInfoComponent.ComponentItems.First().Attributes.First(a => a.Name == "CultureInfoName").Value;

            return folderArgument;
        }

        /// <summary>
        /// Copy files.
        /// </summary>
        /// <param name="componentCollection">The component collection.</param>
        /// <param name="archiveFilePath">The archive file path.</param>
        /// <param name="cts">The COntext token.</param>
        /// <returns>Error response.</returns>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archiveFilePath, CancellationTokenSource cts)
        {
            // Only AggregateException and DirectoryNotFoundException are handled here; any other
            // exception propagates to the caller.
            try
            {
                // When the job has no arguments, Commit copies nothing and returns the CME11300
                // error notification.
                if (this.Arguments != null)
                {
                    // Get input parameters.
                    ConfigurationManager.Business.Core.Argument locationArgument = this.Arguments.Single(p => p.Name.Equals("Location"));
                    // GetInputs looks up Location again and throws if it is missing, before any
                    // copying starts.
                    FolderCopyArguments folderArgument = this.GetInputs(componentCollection);
                    // The destination mirrors the source location under the archive, so archive
                    // "D:\Arch" with Location "Config" gives "D:\Arch\Config".
                    folderArgument.DestinationDirectory = Path.Combine(archiveFilePath, locationArgument.Value);
                    ConfigurationManager.Business.Core.Argument displayRelativePathArgument = this.Arguments.SingleOrDefault(p => p.Name.Equals("DisplayRelativePath"));
                    bool displayRelativePath = displayRelativePathArgument != null ? Convert.ToBoolean(displayRelativePathArgument.Value) : false;

                    FolderHelper folderHelper = new FolderHelper();
                    // A null result leaves the component unchanged, and the method still returns
                    // RETURN_NORMAL.
                    List<STFileInfo> files = folderHelper.CopyDirectories(this.Name, folderArgument, cts);
                    if(files != null)
                    {
                        // The required component is fetched only when there are copied files to
                        // record.
                        Component cmpInfo = this.GetRequiredComponent(componentCollection);

                        foreach(STFileInfo stFile in files)
                        {
                            // With DisplayRelativePath, the name drops InstallationPath plus one
                            // separator. For example, "C:\App" has 6 characters, so Remove(0, 7)
                            // turns "C:\App\Config\a.xml" into "Config\a.xml". This relies on
                            // FullName starting with InstallationPath followed by a separator.
                            ComponentItem item = new ComponentItem
                            {
                                Name = displayRelativePath ? stFile.FullName.Remove(0, this.InstallationPath.Length + 1) : stFile.Name
                            };

                            // Source removes every case-sensitive occurrence of InstallationPath
                            // from OriginalPath and keeps the leading separator, so
                            // "C:\App\Config\a.xml" becomes "\Config\a.xml". Unlike Execute items,
                            // these items are not marked Processed.
                            item.Attributes.Add(new ItemAttribute { Name = "Source", Value = stFile.OriginalPath.Replace(this.InstallationPath, "") });

                            cmpInfo.ComponentItems.Add(item);
                        }
                    }
                }
                else
                {
                    // Send error, Argument is null.
                    return NotificationHelper.NotifyError(String.Format(CultureInfo.InvariantCulture, ResXLocalization.GetString("CME11300"), this.Name), this.Name, string.Empty, "CME11300", ResXLocalization.GetString("DIRECTORYCOPY"));
                }
            }
            catch(AggregateException aex)
            {
                // The messages of all inner exceptions are joined with no separator and rethrown
                // as a single FileCopyAggregateException.
                StringBuilder sb = new StringBuilder();
                foreach(var x in aex.InnerExceptions)
                {
                    sb.Append(x.Message);
                }

                throw new FileCopyAggregateException(sb.ToString());
            }
            catch(DirectoryNotFoundException ex)
            {
                // A missing directory is returned as an error response with the
                // OPERATION_CANCELED_EXCEPTION code instead of being thrown.
                return NotificationHelper.NotifyError(ex.Message, this.Name, string.Empty, ConfigurationManager.Framework.SharedTypes.Constants.Constants.OPERATION_CANCELED_EXCEPTION, this.Name);
            }

            // This is also the result when CopyDirectories returned null.
            return ErrorResponse.RETURN_NORMAL;
        }

        /// <summary>
        /// Executes the specified component collection.
        /// </summary>
        /// <param name="componentCollection">The component collection.</param>
        /// <param name="cts">The COntext token.</param>
        /// <returns>Error response.</returns>
        public override ErrorResponse Execute(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            // The required component is fetched before the argument check, so it is needed even
            // when the job has no arguments.
            Component component = this.GetRequiredComponent(componentCollection);

            // Without arguments, Execute adds nothing and still returns RETURN_NORMAL, whereas
            // Commit returns an error in that case.
            if (this.Arguments != null)
            {
                // Get input parameters.
                FolderCopyArguments folderArgument = this.GetInputs(componentCollection);                
                ConfigurationManager.Business.Core.Argument displayRelativePathArgument = this.Arguments.SingleOrDefault(p => p.Name.Equals("DisplayRelativePath"));
                bool displayRelativePath = displayRelativePathArgument != null ? Convert.ToBoolean(displayRelativePathArgument.Value) : false;

                FolderHelper folderHelper = new FolderHelper();
                // Only the source and filters are used here; no destination is set and nothing is
                // copied.
                List<STFileInfo> files = folderHelper.GetFiles(this.Name, folderArgument.SourceDirectory, folderArgument.FilterArguments, cts);

                // currentProgress counts processed files so each status message can report
                // progress as position out of files.Count().
                int currentProgress = 0;

                foreach(STFileInfo reader in files)
                {
                    // DisplayRelativePath is handled as in Commit, so FullName must start with
                    // InstallationPath followed by a separator. Items are marked Processed here.
                    ComponentItem item = new ComponentItem
                    {
                        Name = displayRelativePath ? reader.FullName.Remove(0, this.InstallationPath.Length + 1) : reader.Name,
                        Processed = true
                    };

                    //Compute the disk space for the file object
                    this.ComputeAndStoreDiskSpaceConsumptionforFile(reader.FullName);

                    // The item is added before the status message, so the reported count always
                    // matches the items added so far.
                    component.ComponentItems.Add(item);
                    currentProgress++;

                    // Send status messages.
                    NotificationHelper.NotifyStatus(this.Name, ResXLocalization.GetString("READING"), reader.Name, currentProgress, files.Count(), cts);
                }
            }

            // The result is the same whether or not any files matched the filters.
            return ErrorResponse.RETURN_NORMAL;
        }

        /// <summary>
        /// Performs the additional disk space computation.
        /// </summary>
        /// <param name="componentCollection">The component collection.</param>
        protected override void PerformAdditionalDiskSpaceComputation(ComponentCollection<Component> componentCollection)
        {
            // No additional disk space computation required.
        }


        #endregion
    }
}
