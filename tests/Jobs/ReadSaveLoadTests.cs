using System.IO;
using System.Linq;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs;
using ConfigurationManager.Product.Business.Jobs.Writers;
using Xunit;
using CM = ConfigurationManager.Business.Core.ConfigurationManager;

namespace ConfigurationManager.Tests.Jobs
{
    /// <summary>
    /// Read From System, Save To Archive and Load From Archive through 013's ConfigurationManager
    /// with the shipped job files, on the installed product stood up by JobsInstalledProduct. The
    /// jobs that need SQL Server, WMI or the product's executables fail on this host; their errors
    /// go to the UI's error handler (none here) and the operation goes on.
    /// </summary>
    public class JobsReadSaveLoadTests
    {
        /// <summary>
        /// Saves the installed product as the UI does: a working folder named like the archive,
        /// zipped beside it. Returns the zip's path.
        /// </summary>
        public static string SaveArchive(JobsInstalledProduct product, string name = "Archive1")
        {
            string workingFolder = Path.Combine(product.Root, name);
            Directory.CreateDirectory(workingFolder);
            new CM().SaveToArchive(workingFolder, JobsInstalledProduct.Template(ConfigurationManagerOperation.SaveToArchive), new CancellationTokenSource());
            return workingFolder + ".zip";
        }

        [Fact]
        public void ReadFromSystemFillsProductInformationRegistryAndFiles()
        {
            using (var product = new JobsInstalledProduct())
            {
                var collection = JobsInstalledProduct.Template(ConfigurationManagerOperation.ReadFromSystem);

                new CM().ValidateSystem();
                new CM().ReadFromSystem(collection, new CancellationTokenSource());

                var info = collection.Components.Single(c => c.Type == "Product Information").ComponentItems.Single();
                Assert.Equal("8.2", info.GetAttributeValue("ProductVersion"));
                Assert.Equal("8200", info.GetAttributeValue("Build"));
                Assert.Equal("Registry.xml", collection.Components.Single(c => c.Type == "Registry").ComponentItems.Single().Name);
                Assert.Contains(collection.Components.Single(c => c.Type == "Configuration Files").ComponentItems, i => i.Name.EndsWith("settings.xml"));
            }
        }

        [Fact]
        public void AReadGoesOnPastAJobThatCannotRead()
        {
            using (new JobsInstalledProduct())
            {
                // A writer job in the read list is neither a reader nor a generic job: only it is
                // skipped, and the jobs after it still read.
                var read = (ProductConfigurationReader)new EntityJobManager().GetProduct("Migration", JobFileType.SystemToSchema, ProductIdentifier.InstalledProductVersionString());
                read.JobList.Insert(0, new RegistryWriter(read.JobList[0].Namespace, "Registry Writer"));
                var collection = JobsInstalledProduct.Template(ConfigurationManagerOperation.ReadFromSystem);

                read.Execute(collection, new CancellationTokenSource());

                Assert.Equal("8200", collection.Components.Single(c => c.Type == "Product Information").ComponentItems.Single().GetAttributeValue("Build"));
            }
        }

        [Fact]
        public void SaveToArchiveWritesAnArchiveThatValidates()
        {
            using (var product = new JobsInstalledProduct())
            {
                string archive = SaveArchive(product);

                Assert.True(ZipHelper.IsItemExists(archive, "ComponentCollection.json"));
                Assert.True(ZipHelper.IsItemExists(archive, "Registry.xml"));
                Assert.True(ZipHelper.IsItemExists(archive, "config/settings.xml"));
                string toolVersion;
                Assert.Equal(ArchiveValidity.Valid, new CM().ValidateArchive(archive, out toolVersion));
            }
        }

        [Fact]
        public void LoadFromArchiveGivesBackTheSavedComponents()
        {
            using (var product = new JobsInstalledProduct())
            {
                string archive = SaveArchive(product);
                var loaded = new ComponentCollection<Component>();

                new CM().LoadFromArchive(archive, loaded, new CancellationTokenSource());

                Assert.Contains(loaded.Components, c => c.Type == "Archive Information" && c.ComponentItems.Any());
                var info = loaded.Components.Single(c => c.Type == "Product Information");
                Assert.True(((UIComponent)info).OperationType.HasFlag(OperationType.Release));
                Assert.Equal("8200", info.ComponentItems.Single().GetAttributeValue("Build"));
                Assert.Contains(loaded.Components.Single(c => c.Type == "Configuration Files").ComponentItems, i => i.Name.EndsWith("settings.xml"));
                Assert.Equal("8.2", EnterpriseUtilities.ArchiveProductRelease);
            }
        }
    }
}
