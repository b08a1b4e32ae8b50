/*
 * Saves an archive of the test product, then changes its config file and a registry value. It then
 * commits the Migration and Finalize writers for the version pair and checks that the archived
 * originals are back. Failures reported during the Migration commit are collected through the
 * Messenger, with a handler registered before the commit and removed in a finally block, so it
 * stays registered only for that commit. A second test reaches RegistryHelper by reflection and
 * checks that binary and multi-string values survive a read, a delete and a write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using ConfigurationManager.Product.Business.Jobs.Writers;
using Microsoft.Win32;
using Xunit;
using CM = ConfigurationManager.Business.Core.ConfigurationManager;

namespace ConfigurationManager.Tests.Jobs
{
    /// <summary>
    /// Write To System with the shipped Write To System job file. 013's WriteToSystem first checks
    /// the disk space of the drives of the install folder, tempdb and ION_Data, which asks SQL
    /// Server; that check cannot run here, so the test takes 013's other steps itself: the version
    /// pair from the "Configuration" product, the Migration group of that pair, then the Finalize
    /// group (use case Cleanup).
    /// </summary>
    public class JobsWriteToSystemTests
    {
        [Fact]
        public void WriteToSystemPutsBackTheArchivedFilesAndRegistryValues()
        {
            using (var product = new JobsInstalledProduct())
            {
                // The server name WMI gives on Windows (Operating System Information), which the
                // file writer compares with this computer's name.
                var save = JobsInstalledProduct.Template(ConfigurationManagerOperation.SaveToArchive);
                var os = new ComponentItem { Name = "Operating System Information" };
                os.Attributes.Add(new ItemAttribute { Name = "Server Name", Value = Environment.MachineName });
                // Single requires the template to hold exactly one Operating System Information
                // component, and the added item is part of the saved archive.
                save.Components.Single(c => c.Type == "Operating System Information").ComponentItems.Add(os);
                string workingFolder = Path.Combine(product.Root, "Written");
                Directory.CreateDirectory(workingFolder);
                new CM().SaveToArchive(workingFolder, save, new CancellationTokenSource());
                string archive = workingFolder + ".zip";
                // The loaded components go into a collection that is then dropped. The commits
                // below take the archive path and a fresh WriteToSystem template instead.
                new CM().LoadFromArchive(archive, new ComponentCollection<Component>(), new CancellationTokenSource());
                // Both changes come after the save, so only a write from the archive can bring
                // back "<config>original</config>" and "Network.dgm".
                File.WriteAllText(product.ConfigFile, "<config>changed</config>");
                using (RegistryKey diagram = Registry.LocalMachine.OpenSubKey(JobsInstalledProduct.DiagramKey, true))
                {
                    diagram.SetValue("NetworkDiagram", "Changed.dgm");
                }

                var manager = new EntityJobManager();
                // The pair comes from the "Configuration" product, and its source version must be
                // the installed 8.2 before the Migration group for that pair is asked for.
                ProductVersionInfo versions = manager.GetProduct<IProduct>(JobFileType.ConfigurationManager, "Configuration").GetVersionInfo();
                Assert.Equal("8.2", versions.SourceVersion);
                var collection = JobsInstalledProduct.Template(ConfigurationManagerOperation.WriteToSystem);
                // The user leaves Reports out: that job is skipped, not reported as failed.
                ((UIComponent)collection.Components.First(c => c.Type == "Reports")).OperationType = OperationType.None;
                var failedJobs = new List<string>();
                // Only statuses whose JobState is JobFailed are recorded, keyed by component type.
                // The handler returns null.
                Messenger.Default.Register<StatusCallbackMessageBase>(m =>
                {
                    StatusCallbackMessageBase.StatusMessage status = ((StatusCallbackMessageBase)m).StatusMessageObj;
                    if (status != null && status.JobState == JobState.JobFailed) failedJobs.Add(status.ComponentType);
                    return null;
                });
                try
                {
                    ((IProductWriter)manager.GetProduct("Migration", JobFileType.ArchiveToSystem, versions.SourceVersion, versions.TargetVersion))
                        .Commit(archive, collection, false, new CancellationTokenSource(), ConfigurationManagerUseCases.WriteToSystem);
                }
                finally
                {
                    // Unregistering in finally stops the handler from collecting messages from
                    // later commits or tests, even when Commit throws.
                    Messenger.Default.UnRegister<StatusCallbackMessageBase>();
                }
                // Only the Migration commit is listened to, so the Finalize commit that follows
                // adds nothing to failedJobs.
                Assert.DoesNotContain("Reports", failedJobs);
                ((IProductWriter)manager.GetProduct("Finalize", JobFileType.ArchiveToSystem, versions.SourceVersion, versions.TargetVersion))
                    .Commit(archive, collection, false, new CancellationTokenSource(), ConfigurationManagerUseCases.Cleanup);

                // The file written before the commits has been replaced by the archived copy.
                Assert.Equal("<config>original</config>", File.ReadAllText(product.ConfigFile));
                using (RegistryKey diagram = Registry.LocalMachine.OpenSubKey(JobsInstalledProduct.DiagramKey))
                {
                    Assert.Equal("Network.dgm", diagram.GetValue("NetworkDiagram"));
                }
            }
        }

        [Fact]
        public void BinaryAndMultiStringRegistryValuesAreWrittenBackAsRead()
        {
            using (new JobsInstalledProduct())
            {
                // RegistryHelper is reached by its full name and its static methods are invoked by
                // reflection.
                Type helper = typeof(RegistryWriter).Assembly.GetType("ConfigurationManager.Product.Business.Jobs.Utilities.RegistryHelper");
                // SetValue stores a byte[] as REG_BINARY and a string[] as REG_MULTI_SZ, so the
                // two entries cover both value kinds.
                var values = new Dictionary<string, object> { { "Layout", new byte[] { 1, 2, 255 } }, { "Diagrams", new[] { "a.dgm", "b.dgm" } } };
                foreach (var value in values)
                {
                    string entry = @"HKLM_ROOT_DIR\Dorrolia\" + value.Key;
                    using (RegistryKey diagram = Registry.LocalMachine.OpenSubKey(JobsInstalledProduct.DiagramKey, true))
                    {
                        diagram.SetValue(value.Key, value.Value);
                    }

                    // The value is read while it exists and then deleted before WriteRegistryInfo
                    // runs. So the assertion below can pass only if the write recreated the value
                    // from the read info.
                    var read = (RegistryInfo)helper.GetMethod("GetRegistryInfo").Invoke(null, new object[] { entry });
                    using (RegistryKey diagram = Registry.LocalMachine.OpenSubKey(JobsInstalledProduct.DiagramKey, true))
                    {
                        diagram.DeleteValue(value.Key);
                    }
                    helper.GetMethod("WriteRegistryInfo").Invoke(null, new object[] { read });

                    using (RegistryKey diagram = Registry.LocalMachine.OpenSubKey(JobsInstalledProduct.DiagramKey))
                    {
                        // xUnit compares the byte[] and string[] values element by element, so for
                        // example { 1, 2, 255 } must come back with the same bytes in the same
                        // order.
                        Assert.Equal(value.Value, diagram.GetValue(value.Key));
                    }
                }
            }
        }
    }
}
