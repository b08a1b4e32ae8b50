/*
 * Builds the fixture the job tests run against. It sets up a temporary install folder holding a
 * config file and a site.ini, and HKLM registry values describing one installed version with its
 * databases and diagram. It also registers Messenger handlers and a TaskMonitor entry that answer
 * what the jobs ask. Everything is set up in the constructor and torn down in Dispose, so tests
 * wrap the fixture in a using block. The registry keys and the static Messenger and TaskMonitor
 * are shared by the whole process.
 */
using System;
using System.IO;
using System.Threading;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using Microsoft.Win32;

namespace ConfigurationManager.Tests.Jobs
{
    /// <summary>
    /// The installed product 8.2 stood up as data: its registry key (HKLM\SOFTWARE\Zallanex
    /// Electric\Power Monitoring Expert\8.2, as the product-information stand-in and the jobs read
    /// it) and an install folder in a temporary directory. Its databases point at a port where no
    /// SQL Server listens. Also gives the replies the UI gives to the jobs' questions (disk space,
    /// archive password). Disposing removes what was written.
    /// </summary>
    public sealed class JobsInstalledProduct : IDisposable
    {
        public const string VendorKey = @"SOFTWARE\Zallanex Electric";
        public const string VersionKey = VendorKey + @"\Power Monitoring Expert\8.2";
        public const string DiagramKey = VersionKey + @"\Dorrolia";

        /// <summary>
        /// Records whether the vendor key existed beforehand, so Dispose removes only what this
        /// fixture created.
        /// </summary>
        private readonly bool _createdVendorKey;

        public JobsInstalledProduct()
        {
            // Eight hex characters of a GUID give each instance its own root under the temp
            // folder.
            Root = Path.Combine(Path.GetTempPath(), "HGJobs" + Guid.NewGuid().ToString("N").Substring(0, 8));
            InstallFolder = Path.Combine(Root, "Power Monitoring Expert");
            Directory.CreateDirectory(Path.Combine(InstallFolder, "config", "cfg"));
            // ConfigFile is computed from InstallFolder, so InstallFolder must be assigned before
            // this line.
            File.WriteAllText(ConfigFile, "<config>original</config>");
            File.WriteAllText(Path.Combine(InstallFolder, "config", "cfg", "site.ini"), "site=1");

            using (RegistryKey vendor = Registry.LocalMachine.OpenSubKey(VendorKey))
            {
                // Checked before the CreateSubKey call below, because that call would create the
                // vendor key along with the version key.
                _createdVendorKey = vendor == null;
            }

            using (RegistryKey version = Registry.LocalMachine.CreateSubKey(VersionKey))
            {
                version.SetValue("Location", InstallFolder);
                version.SetValue("Build", "8200");
                version.SetValue("ServicePack", "0");
                version.SetValue("SetupType", "Standalone");
                version.SetValue("FormalName", "Power Monitoring Expert");
            }

            using (RegistryKey langPack = Registry.LocalMachine.CreateSubKey(VersionKey + @"\LangPack"))
            {
                langPack.SetValue("CultureInfoName", "en");
            }

            foreach (string database in new[] { "ION_Network", "ION_Data", "ION_SystemLog" })
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(VersionKey + @"\Databases\" + database))
                {
                    key.SetValue("Server", "127.0.0.1,1");
                    key.SetValue("InitialCatalog", database);
                }
            }

            using (RegistryKey diagram = Registry.LocalMachine.CreateSubKey(DiagramKey))
            {
                diagram.SetValue("NetworkDiagram", "Network.dgm");
            }

            // Registers a current operation of ReadFromSystem stamped with the current time.
            // Dispose removes it by the same key.
            TaskMonitor.Instance.Add("CurrentOperation", new TaskMonitorItem { TaskName = ConfigurationManagerOperation.ReadFromSystem.ToString(), TimeAdded = DateTime.Now });

            // Zero sizes and a true disk-space reply let the space check pass, and the password
            // reply asks for no password protection.
            Messenger.Default.Register(SharedMessageTypes.GetAllAttachmentSize, _ => 0L);
            Messenger.Default.Register(SharedMessageTypes.GetDiskConsumptionInBytesForDatabasesToBeSaved, _ => 0L);
            Messenger.Default.Register<DiskSpaceMessage>(_ => true);
            Messenger.Default.Register(SharedMessageTypes.CompressionPassword, _ => new PasswordResponse { SkipPasswordProtection = true });
        }

        public string Root { get; }

        public string InstallFolder { get; }

        public string ConfigFile => Path.Combine(InstallFolder, "config", "settings.xml");

        /// <summary>
        /// The collection the UI starts an operation with (013's template of that operation).
        /// </summary>
        public static ComponentCollection<Component> Template(ConfigurationManagerOperation operation)
        {
            // Builds the template through a new ConfigurationManager instance on each call.
            return new ConfigurationManager.Business.Core.ConfigurationManager().GetComponentCollection(operation);
        }

        public void Dispose()
        {
            // Unregisters the same four handlers the constructor added, so later fixtures can
            // register their own.
            Messenger.Default.UnRegister(SharedMessageTypes.GetAllAttachmentSize);
            Messenger.Default.UnRegister(SharedMessageTypes.GetDiskConsumptionInBytesForDatabasesToBeSaved);
            Messenger.Default.UnRegister<DiskSpaceMessage>();
            Messenger.Default.UnRegister(SharedMessageTypes.CompressionPassword);
            TaskMonitor.Instance.Remove("CurrentOperation");
            // Removes the whole vendor key only when this fixture created it, and otherwise just
            // the version key. Passing false ignores a key that is already gone.
            Registry.LocalMachine.DeleteSubKeyTree(_createdVendorKey ? VendorKey : VersionKey, false);
            // The recursive delete also removes any working folders and zips that tests created
            // under the root.
            Directory.Delete(Root, true);
        }
    }
}
