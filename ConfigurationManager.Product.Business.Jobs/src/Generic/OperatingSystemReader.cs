/*
 * Records the host machine and its SQL Server as one component item. Discover and Migrate record
 * it as unprocessed with READING status text, FreezeConfiguration records it as processed with
 * SAVING text, and other operations do nothing. GetOperatingSystemInformation queries WMI for the
 * operating system, computer name and logical disks. It asks SqlHelper for the SQL version,
 * edition and server name, reads an install path from the registry, and adds each result as an
 * attribute. GetMemory turns byte counts into readable B, KB, MB or GB text.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Threading;
using System.Xml.Linq;
using System.Xml.XPath;

namespace ConfigurationManager.Product.Business.Jobs.Generic
{
    public class OperatingSystemReader : GenericJobbase
    {
        public OperatingSystemReader(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public OperatingSystemReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        public override void Execute(params object[] parameters)
        {
            var componentCollection = parameters[0] as ComponentCollection<Component>;
            var currentWorkingPath = parameters[1].ToString();
            var operationType = (ConfigurationManagerOperation)parameters[2];
            var cts = parameters[3] as CancellationTokenSource;

            if (operationType == ConfigurationManagerOperation.Discover
                || operationType == ConfigurationManagerOperation.Migrate)
            {
                GetOperatingSystemInformation(componentCollection, ResXLocalization.GetString("READING"), false, cts);
            }
            else if (operationType == ConfigurationManagerOperation.FreezeConfiguration)
            {
                GetOperatingSystemInformation(componentCollection, ResXLocalization.GetString("SAVING"), true, cts);
            }
        }

        void GetOperatingSystemInformation(ComponentCollection<Component> componentCollection,
           string action, bool processed, CancellationTokenSource cts)
        {
            // Every status notification in this method uses the same OperationProgress stage, so
            // only the reported item name changes from step to step.
            NotificationHelper.NotifyStatus(Name, action, Name, (int)OperationProgress.ComponentDiscoveryOperatingSystemIdentification, cts);
            var component = GetRequiredConfigItem(componentCollection);
            var componentItem = new ComponentItem { Name = Name, Processed = processed };

            //Query Win32_OperatingSystem
            foreach(var itemAttribute in from baseObject in WindowsBase.ExecuteWMIQuery("SELECT * FROM Win32_OperatingSystem") 
                select new ItemAttribute
                {
                    // One attribute is produced for each Win32_OperatingSystem instance. Its value
                    // is Caption and CSDVersion followed by localized version and build text. A
                    // null CSDVersion formats as empty and leaves two spaces between the parts.
                    Name = Constants.OsAttributeOs, 
                    Value = string.Format("{0} {1} {2}", 
                    baseObject["Caption"], 
                    baseObject["CSDVersion"], 
                    string.Format(ResXLocalization.GetString("TEXT_VERSION_AND_BUILD"), baseObject["Version"], baseObject["BuildNumber"]))
                })
            {
                componentItem.Attributes.Add(itemAttribute);
                NotificationHelper.NotifyStatus(Name, action, itemAttribute.Name, (int)OperationProgress.ComponentDiscoveryOperatingSystemIdentification, cts);
            }

            //Query Win32_ComputerSystem, grab RAM and server name
            foreach (var baseObject in WindowsBase.ExecuteWMIQuery("SELECT * FROM Win32_ComputerSystem"))
            {
                // Each Win32_ComputerSystem instance yields a memory text from TotalPhysicalMemory
                // through GetMemory and a server name attribute taken from its Name property.
                ItemAttribute itemAttribute = new ItemAttribute { Name = "RAM", Value = string.Format("{0}", GetMemory(baseObject["TotalPhysicalMemory"].ToString())) };
                NotificationHelper.NotifyStatus(Name, action, itemAttribute.Name, (int)OperationProgress.ComponentDiscoveryOperatingSystemIdentification, cts);
                ItemAttribute serverNameAttr = new ItemAttribute { Name = Constants.OsAttributeServerName, Value = baseObject["Name"].ToString() };
                componentItem.Attributes.Add(serverNameAttr);
                NotificationHelper.NotifyStatus(Name, action, serverNameAttr.Name, (int)OperationProgress.ComponentDiscoveryOperatingSystemIdentification, cts);
            }

            //Get available RAM through performance counters
            string availableRam;
            try
            {
                // Available MBytes is sampled with a single NextValue call. Only a FormatException
                // becomes "N/A", and any other exception propagates out of the method.
                PerformanceCounter pc = new PerformanceCounter("Memory", "Available MBytes");
                availableRam = string.Format("{0} MB", pc.NextValue());
            }
            catch (FormatException)
            {
                availableRam = "N/A";
            }
            var availableRamAttribute = new ItemAttribute { Name = "Available RAM", Value = availableRam };
            NotificationHelper.NotifyStatus(Name, action, availableRamAttribute.Name, (int)OperationProgress.ComponentDiscoveryOperatingSystemIdentification, cts);

            //Get IE version
            var ieversionAttribute = new ItemAttribute { Name = "Internet Explorer Version", Value = string.Format("{0}", ResXLocalization.GetString("TEXT_IE_VERSION") + WindowsBase.GetIEVersion()) };
            NotificationHelper.NotifyStatus(Name, action, ieversionAttribute.Name, (int)OperationProgress.ComponentDiscoveryOperatingSystemIdentification, cts);

            //Get SQL properties from SQL helper
            var osconnectionstring = EnterpriseUtilities.GetConnectionString("ION_Network");
            var sqlhelper = new SqlHelper(osconnectionstring);

            var sqlversion = sqlhelper.GetSqlVersion();
            var osAttrSqlVersion = new ItemAttribute { Name = Constants.OsAttributeSqlVersion, Value = sqlversion };
            componentItem.Attributes.Add(osAttrSqlVersion);

            var sqledition = sqlhelper.GetSqlEdition();
            var osAttrSqlEdition = new ItemAttribute { Name = Constants.OsAttributeSqlEdition, Value = sqledition };
            componentItem.Attributes.Add(osAttrSqlEdition);

            //Get SQL server name
            componentItem.Attributes.Add(GetSqlServerNameAndInstance());

            //Add cymevia install path
            var osAttrCymeviaInstallPath = new ItemAttribute { Name = Constants.OsAttributeCymeviaInstallPath, Value = RegistryHelper.GetIONRegistryValueFromLocalMachine("Location") };
            componentItem.Attributes.Add(osAttrCymeviaInstallPath);

            //Query Win32_LogicalDisk: usually C and D
            var harddisks = WindowsBase.ExecuteWMIQuery("SELECT * FROM Win32_LogicalDisk");
            // The drive value joins one localized entry per logical disk that reports both
            // FreeSpace and Size. Disks missing either property are skipped. The ", " separator
            // goes before every entry except the first, so C and D give "C-entry, D-entry".
            ItemAttribute osAttrHarddrive = new ItemAttribute { Name = Constants.OsAttributeHarddrive };
            bool firstentry = true;

            foreach (ManagementBaseObject disk in harddisks)
            {
                if (disk["FreeSpace"] != null && disk["Size"] != null)
                {
                    if (!firstentry)
                    {
                        osAttrHarddrive.Value += ", ";
                    }
                    firstentry = false;
                    osAttrHarddrive.Value += string.Format(ResXLocalization.GetString("TEXT_AVAILABLE_DISK_SPACE"),
                        disk["Caption"],
                        GetMemory(disk["FreeSpace"].ToString()), GetMemory(disk["Size"].ToString()));
                }
            }
            //to avoid exception while trying to remove unexisting part when last disk is empty
            osAttrHarddrive.Value = osAttrHarddrive.Value.EndsWith(", ") ? osAttrHarddrive.Value.Remove(osAttrHarddrive.Value.Length - 2) : osAttrHarddrive.Value;
            componentItem.Attributes.Add(osAttrHarddrive);
            NotificationHelper.NotifyStatus(Name, action, osAttrHarddrive.Name, (int)OperationProgress.ComponentDiscoveryOperatingSystemIdentification, cts);
            NotificationHelper.NotifyStatus(Name, action, osAttrSqlVersion.Name, (int)OperationProgress.ComponentDiscoveryOperatingSystemIdentification, cts);

            // The item is attached only after every attribute has been gathered, so an exception
            // in any earlier step leaves no partial item in the collection.
            component.ComponentItems.Add(componentItem);
        }

        ItemAttribute GetSqlServerNameAndInstance()
        {
            var osAttrSqlServerName = new ItemAttribute { Name = Constants.OsAttributeSqlNameInstance };

            var osconnectionstring = EnterpriseUtilities.GetConnectionString("ION_Network");
            var sqlhelper = new SqlHelper(osconnectionstring);
            DataTable sqlserverinstancetable = sqlhelper.ExecuteQuery("SELECT @@SERVERNAME", "ION_Network");
            osAttrSqlServerName.Value = sqlserverinstancetable.Rows[0][0].ToString();

            return osAttrSqlServerName;
        }

        /// <summary>
        /// "-1" returns "N/A"; any other value is parsed as a double, which throws on non-numeric
        /// text. The value is divided by 1024 while the quotient stays above 1, up to three times.
        /// "2147483648" becomes 2097152, then 2048, then 2, giving "2.00 GB". Exactly 1024 gives a
        /// quotient of 1, which is not above 1, so the result is "1024 B".
        /// </summary>
        static string GetMemory(string baseRam)
        {
            if (baseRam == "-1")
            {
                return "N/A";
            }
            var ram = Convert.ToDouble(baseRam);
            if (ram / 1024 > 1)
            {
                ram = ram / 1024;
                if (ram / 1024 > 1)
                {
                    ram = ram / 1024;
                    if (ram / 1024 > 1)
                    {
                        ram = ram / 1024;
                        return string.Format("{0} GB", ram.ToString("###.00"));
                    }

                    return string.Format("{0} MB", ram.ToString("#######.00"));
                }

                return string.Format("{0} KB", ram.ToString("##############.00"));
            }

            return string.Format("{0} B", ram);
        }
    }
}
