/*
 * Reads the shipped job files through EntityJobManager and checks the product class it builds, the
 * order of its jobs, and the exceptions for lookups that match nothing. Each test makes its own
 * manager, and all of them depend on the job files being present in the program folder.
 */
using System.Linq;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs;
using Xunit;

namespace ConfigurationManager.Tests.Core
{
    /// <summary>
    /// 013's EntityJobManager on the shipped job files in the program folder, building 003's
    /// product and job classes: the lookups the tests in tests/Jobs do not make.
    /// </summary>
    public class CoreEntityJobManagerTests
    {
        [Fact]
        public void SystemStatusBuildsItsJobsInFileOrder()
        {
            IProduct product = new EntityJobManager().GetProduct("Offsite", JobFileType.NonProd);

            Assert.IsType<ProductConfigurationReader>(product);
            Assert.Equal(new[] { "System Setup", "Software Versions and Editions", "Computer Hardware", "System Status Report" }, product.JobList.Select(j => j.Name));
            // Every job object must come from the same assembly as ProductConfigurationReader.
            Assert.All(product.JobList, j => Assert.Equal(typeof(ProductConfigurationReader).Assembly, j.GetType().Assembly));
        }

        [Fact]
        public void AnUpgradeIsPickedByItsVersionPair()
        {
            // The last two arguments are the from and to versions, and the product's name is
            // expected to read "8.1 to 8.2".
            IProduct upgrade = new EntityJobManager().GetProduct("Upgrade", JobFileType.ArchiveToSystem, "8.1", "8.2");

            Assert.IsType<ProductConfigurationWriter>(upgrade);
            Assert.Equal("8.1 to 8.2", upgrade.Name);
        }

        [Fact]
        public void MissingProductsAndJobGroupsFail()
        {
            var manager = new EntityJobManager();

            // A lookup that matches no product throws ProductNotFoundException, while an
            // 8.2-to-8.2 upgrade throws JobsNotFoundException instead.
            Assert.Throws<ProductNotFoundException>(() => manager.GetProduct<IProduct>(JobFileType.ConfigurationManager, "8.2"));
            Assert.Throws<ProductNotFoundException>(() => manager.GetProduct("Upgrade", JobFileType.ArchiveToSystem, "8.2", "9.1"));
            Assert.Throws<JobsNotFoundException>(() => manager.GetProduct("Upgrade", JobFileType.ArchiveToSystem, "8.2", "8.2"));
        }
    }
}
