/*
 * Checks two ways an operation stops early on the installed product that JobsInstalledProduct sets
 * up. The first is an extra installed version with no matching product in the job files. The
 * second is a cancellation requested before saving starts. Each test cleans up what it adds to the
 * registry or disk.
 */
using System;
using System.IO;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Enums;
using Microsoft.Win32;
using Xunit;
using CM = ConfigurationManager.Business.Core.ConfigurationManager;

namespace ConfigurationManager.Tests.Jobs
{
    public class JobsErrorPathTests
    {
        [Fact]
        public void AnInstalledVersionWithoutProductInTheJobFileCannotBeRead()
        {
            using (var product = new JobsInstalledProduct())
            {
                // 9.1 is installed beside 8.2; the job files have no product named "9.1".
                string newerKey = JobsInstalledProduct.VendorKey + @"\Power Monitoring Expert\9.1";
                // The extra version points at the same install folder as 8.2.
                using (RegistryKey newer = Registry.LocalMachine.CreateSubKey(newerKey))
                {
                    newer.SetValue("Location", product.InstallFolder);
                }

                try
                {
                    // 013 finds no product of that name in the Read From System file: no job runs.
                    Assert.Throws<ProductNotFoundException>(() => new CM().ReadFromSystem(JobsInstalledProduct.Template(ConfigurationManagerOperation.ReadFromSystem), new CancellationTokenSource()));
                }
                finally
                {
                    // Deleted in finally, before the product is disposed, so the extra version is
                    // gone even when the assertion fails.
                    Registry.LocalMachine.DeleteSubKeyTree(newerKey);
                }
            }
        }

        [Fact]
        public void ACancelledSaveStopsAfterTheRunningJobAndWritesNoArchive()
        {
            using (var product = new JobsInstalledProduct())
            {
                string workingFolder = Path.Combine(product.Root, "Cancelled");
                Directory.CreateDirectory(workingFolder);
                var cts = new CancellationTokenSource();
                // Cancelled before the call, so the save sees an already-cancelled token from its
                // start.
                cts.Cancel();

                Assert.ThrowsAny<OperationCanceledException>(() => new CM().SaveToArchive(workingFolder, JobsInstalledProduct.Template(ConfigurationManagerOperation.SaveToArchive), cts));

                // No zip may be left beside the working folder after the cancelled save.
                Assert.False(File.Exists(workingFolder + ".zip"));
            }
        }
    }
}
