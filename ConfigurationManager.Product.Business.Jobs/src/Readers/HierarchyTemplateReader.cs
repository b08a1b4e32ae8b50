/*
 * Records a hierarchy template as one item, named after the job's OutputFileName, in the job's
 * required component. Execute only adds that item and never touches the disk. Commit runs
 * HierarchyConfig.exe from the installation's Applications\bin folder to export the template into
 * the archive. It adds the item only when that run succeeds and otherwise sends an error
 * notification. Both methods return RETURN_NORMAL whatever happens.
 */
namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
    using ConfigurationManager.Business.Cymevia.Common.Services;
    using System.Collections.Generic;
    using System.IO;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Constants;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Framework.SharedTypes.FileHandles;
    using ConfigurationManager.Product.Business.Jobs.Localization;
    using ConfigurationManager.Product.Business.Jobs.Utilities;
    using System.Threading;

    /// <summary>
    /// Job type HierarchyTemplateReader
    /// </summary>
    public class HierarchyTemplateReader : ReaderJobBase
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyTemplateReader"/> class.
        /// </summary>
        /// <param name="jobNameSpace">The job namespace.</param>
        /// <param name="jobName">The job name.</param>
        /// <param name="arguments">The arguments.</param>
        public HierarchyTemplateReader(string jobNameSpace, string jobName, IList<ConfigurationManager.Business.Core.Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyTemplateReader"/> class.
        /// </summary>
        /// <param name="jobNameSpace">The job namespace.</param>
        /// <param name="jobName">The job name.</param>
        public HierarchyTemplateReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        /// <summary>
        /// Commits the specified component collection.
        /// </summary>
        /// <param name="componentCollection">Collection of component.</param>
        /// <param name="archivePath">Archive path</param>
        /// <param name="cts">The context token.</param>
        /// <returns>Error response.</returns>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archivePath, CancellationTokenSource cts)
        {
            // The component is fetched first, so a missing required component fails before
            // anything is written.
            Component component = this.GetRequiredComponent(componentCollection);
            // OutputFileName may contain subfolders. For example, archive "D:\Arch" with
            // "Hierarchy\template.xml" gives a parent folder "D:\Arch\Hierarchy", which is created
            // below if it does not exist.
            string outputFileLocation = Path.Combine(archivePath, this.OutputFileName);

            // The directory is created before the export because the external tool writes straight
            // to outputFileLocation.
            if (!STIOHelper.DirectoryExists(Path.GetDirectoryName(outputFileLocation)))
            {
                STIOHelper.CreateDirectory(Path.GetDirectoryName(outputFileLocation));
            }

            // The dependency manager is tied to the installed product version and is disposed
            // after the tool run, so the installer service is used only inside this block.
            using (var dependencyManger = new DependencyManager(ConfigurationManager.Business.Utilities.ProductIdentifier.InstalledProductVersion))
            {
                IInstallerAccess installerAccess = dependencyManger.GetService<IInstallerAccess>();
                // The tool path is resolved under the installation, so InstallationPath must point
                // to the product root.
                string hcTool = Path.Combine(this.InstallationPath, @"Applications\bin\HierarchyConfig.exe");
                // The output path is wrapped in quotes so that a path containing spaces reaches
                // the tool as a single argument. The returned bool is the only success signal.
                bool commitSuccessful = installerAccess.RunExecutableWithReturn(
                                            hcTool,
                                            string.Format("export template \"{0}\"", outputFileLocation)
                                            );

                // The item is added only after a successful export, so the archive component lists
                // only a template that was actually written.
                if (commitSuccessful)
                {
                    ComponentItem item = new ComponentItem();
                    item.Name = this.OutputFileName;
                    item.Processed = true;

                    component.ComponentItems.Add(item);
                }
                else
                {
                    // A failure is reported with code "1" but does not change the return value, so
                    // the caller sees RETURN_NORMAL either way.
                    NotificationHelper.NotifyError("Unable to export the hierarchy template.", "Save To Archive", this.OutputFileName, "1", this.Name);
                }
            }

            return ErrorResponse.RETURN_NORMAL;
        }

        /// <summary>
        /// Reads the specified component collection.
        /// </summary>
        /// <param name="componentCollection">Collection of component.</param>
        /// <param name="cts">The context token.</param>
        /// <returns>Error response.</returns>
        public override ErrorResponse Execute(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            // Execute does not check that any template exists; it always adds exactly one
            // processed item named OutputFileName.
            Component component = this.GetRequiredComponent(componentCollection);
            ComponentItem item = new ComponentItem();
            item.Name = this.OutputFileName;
            item.Processed = true;

            component.ComponentItems.Add(item);

            return ErrorResponse.RETURN_NORMAL;
        }

        #endregion
    }
}
