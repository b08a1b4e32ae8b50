/*
 * Drives the main configuration workflows: reading settings from the installed system, saving them
 * to an archive, loading an archive back and writing it to the system, plus system, user and
 * archive validation. Every operation asks a fresh EntityJobManager for a product built from a
 * jobs file chosen by JobFileType and a job group such as "Migration" or "Upgrade", then calls
 * Execute or Commit on it. The ComponentCollection passed in is the data shared between those
 * steps. Reading and saving pick the product by the installed version string, while writing picks
 * it by the source and target versions reported by the "Configuration" product.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Messages;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;

namespace ConfigurationManager.Business.Core
{
    public class ConfigurationManager : IConfigurationManager
    {
        /// <summary>
        /// Entry that must exist inside an archive zip; its "Product Information" component carries
        /// the ToolVersion checked by ValidateArchive.
        /// </summary>
        private const string ComponentCollectionFileName = "ComponentCollection.json";

        public void ReadFromSystem(ComponentCollection<Component> configItems, System.Threading.CancellationTokenSource cts)
        {
            EntityJobManager manager = new EntityJobManager();
            // The installed version string is passed as the product name, so the SystemToSchema
            // file must have a product whose name attribute equals that version.
            var migrationProduct = (IProductReader)manager.GetProduct("Migration", JobFileType.SystemToSchema, ProductIdentifier.InstalledProductVersionString());
            if (migrationProduct != null)
            {
                migrationProduct.Execute(configItems, cts);
            }
            else
            {
                throw new Exception("Failed to read from system. No jobs found to service this request.");
            }
        }

        public void SaveToArchive(string archivePath, ComponentCollection<Component> collection, System.Threading.CancellationTokenSource cts)
        {
            EntityJobManager manager = new EntityJobManager();
            // Same version-keyed lookup as ReadFromSystem, but in the SchemaToArchive file; Commit
            // writes the collection into the archive at archivePath.
            var migrationProduct = (IProductReader)manager.GetProduct("Migration", JobFileType.SchemaToArchive, ProductIdentifier.InstalledProductVersionString());
            if (migrationProduct != null)
            {
                migrationProduct.Commit(archivePath, collection, cts);
            }
            else
            {
                throw new Exception("Failed to save archive. No jobs found to service this request.");
            }
        }

        public void LoadFromArchive(string archivePath, ComponentCollection<Component> archiveVariantCollection, System.Threading.CancellationTokenSource cts)
        {
            EntityJobManager manager = new EntityJobManager();
            // No version is given, so the first product in the ArchiveToSchema file is used, and
            // its "Migration" jobs read the archive into archiveVariantCollection.
            var migrationProduct = (IProductWriter)manager.GetProduct("Migration", JobFileType.ArchiveToSchema);
            if (migrationProduct != null)
            {
                migrationProduct.Execute(archivePath, archiveVariantCollection, cts);
            }
            else
            {
                throw new Exception("Failed to load archive. No jobs found to service this request.");
            }
        }

        public void WriteToSystem(string archivePath, ComponentCollection<Component> componentCollection, System.Threading.CancellationTokenSource cts)
        {
            EntityJobManager manager = new EntityJobManager();
            // The "Configuration" product reports the source and target versions; both must be
            // non-empty before any write starts.
            ProductVersionInfo versionInfo = (manager.GetProduct<IProduct>(JobFileType.ConfigurationManager, "Configuration")).GetVersionInfo();
            if (string.IsNullOrEmpty(versionInfo.SourceVersion) || string.IsNullOrEmpty(versionInfo.TargetVersion))
                throw new Exception("Failed to determine the product versions. Cannot import the archive.");
            IProductWriter product = null;
            ConfigurationManagerUseCases useCase = ConfigurationManagerUseCases.WriteToSystem;
            // Equal versions run the "Migration" jobs as a plain write, while differing ones run
            // the "Upgrade" jobs. For example, source 1.0 and target 2.0 give the Upgrade group
            // with the UpgradeFromSystem use case. Either way the product is the one whose
            // sourceversion and targetversion attributes match exactly.
            if (versionInfo.SourceVersion == versionInfo.TargetVersion)
            {
                product = (IProductWriter)manager.GetProduct("Migration", JobFileType.ArchiveToSystem, versionInfo.SourceVersion, versionInfo.TargetVersion);
                useCase = ConfigurationManagerUseCases.WriteToSystem;
            }
            else
            {
                product = (IProductWriter)manager.GetProduct("Upgrade", JobFileType.ArchiveToSystem, versionInfo.SourceVersion, versionInfo.TargetVersion);
                useCase = ConfigurationManagerUseCases.UpgradeFromSystem;
            }
            if (product != null)
            {
                try
                {
                    product.Commit(archivePath, componentCollection, true, cts, useCase);
                }
                catch (OperationCanceledException)
                {
                    Messenger.Default.Notify(SharedMessageTypes.CancelWriteToSystem, cts);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Failed to write archive to the system. {0}", e.Message));
                }
                finally
                {
                    // Runs after success, cancellation or failure alike, using the "Finalize" jobs
                    // for the same version pair with the Cleanup use case. A new
                    // CancellationTokenSource is passed so cleanup is not handed the caller's
                    // token, which may already be cancelled.
                    IProductWriter finalize = (IProductWriter)manager.GetProduct("Finalize", JobFileType.ArchiveToSystem, versionInfo.SourceVersion, versionInfo.TargetVersion);
                    useCase = ConfigurationManagerUseCases.Cleanup;
                    finalize.Commit(archivePath, componentCollection, false, new System.Threading.CancellationTokenSource(), useCase);
                }
            }
            else
            {
                throw new Exception(string.Format("Failed to write archive to the system. No jobs found to write archive from source version {0} to target version {1}", versionInfo.SourceVersion, versionInfo.TargetVersion));
            }
        }

        /// <summary>
        /// Validates the system before any operation.
        /// </summary>
        public void ValidateSystem()
        {
            // Runs first so the product info XML already holds the adjusted version when the
            // Configuration product validates the system.
            UpdateProductInfoXml();
            EntityJobManager manager = new EntityJobManager();
            manager.GetProduct<IProduct>(JobFileType.ConfigurationManager, "Configuration").ValidateSystem();
        }

        public LoginValidation ValidateUser(string userName, string password)
        {
            EntityJobManager manager = new EntityJobManager();
            return manager.GetProduct<IProduct>(JobFileType.ConfigurationManager, "Configuration").ValidateCredentials(userName, password);
        }
        public bool IsAuthenticationRequired()
        {
            EntityJobManager manager = new EntityJobManager();
            return manager.GetProduct<IProduct>(JobFileType.ConfigurationManager, "Configuration").IsAthenticationRequired();
        }

        public bool IsArchiveLoaded()
        {
            EntityJobManager manager = new EntityJobManager();
            return manager.GetProduct<IProduct>(JobFileType.ConfigurationManager, "Configuration").IsArchiveLoaded();
        }

        public ComponentCollection<Component> GetComponentCollection(ConfigurationManagerOperation operation)
        {
            EntityJobManager manager = new EntityJobManager();
            string installedProductVersion = ProductIdentifier.InstalledProductVersionString();
            return (manager.GetProduct<IProduct>(JobFileType.ConfigurationManager, "Configuration")).GetComponentCollection(operation, installedProductVersion);
        }

        /// <summary>
        /// Update the product information xml if required.
        /// </summary>
        private void UpdateProductInfoXml()
        {
            // Newer service pack installers don't always update the product version in the product info xml. This value is used to 
            // validate archive compatibility with CYMEVIA. Ensure accurate product version reporting until a newer CYMEVIA version pre-requisite checks
            // for accurate version reporting.
            string installedProductVersion = (ProductIdentifier.InstalledProductVersionString() == "6.0.1") ?
                            ProductIdentifier.InstalledProductVersionWithoutServicePack() : ProductIdentifier.InstalledProductVersionString();

            // The DependencyManager is keyed by the installed version and disposed by the using
            // block once the XML has been updated.
            string productName = ProductIdentifier.GetProductName();
            using (var localDependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                var productInfoAccessService = localDependencyManager.GetService<IProductInfoAccess>();
                productInfoAccessService.UpdateProductInfoXml(productName, installedProductVersion);
            }
        }


        public ArchiveValidity ValidateArchive(string archivePath, out string archiveToolVersion)
        {
            // Checks run in a fixed order and the first failure decides the result: missing
            // ComponentCollection.json, then missing ToolVersion, then an unsupported tool
            // version.
            if (false == ZipHelper.IsItemExists(archivePath, ComponentCollectionFileName))
            {
                // The out value is null only when the collection entry is missing; otherwise it
                // holds the raw ToolVersion text, even when that text is empty or unsupported.
                archiveToolVersion = null;
                return ArchiveValidity.MissingComponentCollection;
            }

            string toolVersion = ZipHelper.Instance.GetArchiveComponentAttribute(archivePath, ComponentCollectionFileName,
                                                    "Product Information", "ToolVersion");

            archiveToolVersion = toolVersion;

            if ( string.IsNullOrEmpty(toolVersion) )
            {
                return ArchiveValidity.MissingToolVersion;
            }

            if ( false == IsArchiveToolVersionSupported(toolVersion) )
            {
                return ArchiveValidity.ToolVersionNotSupported;
            }

            return ArchiveValidity.Valid;
        }


        private bool IsArchiveToolVersionSupported(string archiveToolVersion)
        {
            Version archiveVersion = new Version(archiveToolVersion);
            Version applicationVersion = new Version(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion);

            return (applicationVersion.Major == archiveVersion.Major && applicationVersion.Minor == archiveVersion.Minor);
        }
    }
}
