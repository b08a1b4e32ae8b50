/*
 * Builds upgrade-advisor items for the processor, RAM and logical disks, each pairing a live
 * reading from WMI or a performance counter with a requirement list supplied by the caller. Every
 * item carries attributes keyed by localized names: DataName, DataValue, an empty ExpectedValue,
 * an ExpectedProcedure built by joining the requirement list with newlines, and
 * UpgradeAdvisorItemType. Processor data is marked Information while RAM and disk are marked
 * Error. GetMemory turns byte counts into the B, KB, MB or GB text used for disk sizes.
 */
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.UpgradeAdvisor;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Text;

namespace ConfigurationManager.Product.Business.Jobs.UpgradeHelpers
{
    public class ComputerHardwareStatusHelper
    {
        #region methods

        /// <summary>
        /// Gets processor information
        /// </summary>
        /// <param name="componentName">The component name</param>
        /// <returns></returns>
        public static ComponentItem GetProcessorInfo(string componentName, List<string> processorInfo)
        {
            // Queried on every call; each row WMI returns for a processor becomes one formatted
            // entry in DataValue.
            ManagementBaseObject[] processorData = WindowsBase.ExecuteWMIQuery("SELECT * FROM Win32_Processor");
            var componentItem = new ComponentItem();
            componentItem.Name = "Processor Info";
            componentItem.DisplayName = "Processor Info";
            componentItem.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("DataName"), Value = "Processor" });
            StringBuilder sb = new StringBuilder();
            foreach (var cpuInfo in processorData)
            {
                // Entries are appended with no separator of their own, so any spacing between
                // processors must come from the TEXT_PROCESSOR_INFO resource.
                sb.Append(string.Format(ResXLocalization.GetString("TEXT_PROCESSOR_INFO"), cpuInfo["Name"], cpuInfo["NumberOfCores"],
                     cpuInfo["NumberOfLogicalProcessors"], cpuInfo["LoadPercentage"]));
            }
            componentItem.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("DataValue"), Value = sb.ToString() });
            componentItem.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty });
            // For a list of "A" and "B" this gives "Install one of Processor A", a newline, "B"
            // and a final newline, so only the first entry follows the word Processor.
            componentItem.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = $"Install one of Processor {string.Join("\n", processorInfo)}\n" });
            componentItem.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() });

            return componentItem;
        }

        /// <summary>
        /// Gets RAM information
        /// </summary>
        /// <param name="componentName">The component name</param>
        /// <returns></returns>
        public static ComponentItem GetRAMUsageInfo(string componentName, List<string> RamUsageRequirement)
        {
            ComponentItem componentItem = new ComponentItem()
            {
                Attributes =
                    {   new ItemAttribute(){ Name = ResXLocalization.GetString("DataName"), Value = "RAM" }   }
            };
            string memoryUsage;
            StringBuilder sb = new StringBuilder();

            // Reads free memory in megabytes from the Windows Memory counter; a fresh counter is
            // created on each call.
            PerformanceCounter availableMemoryCounter = new PerformanceCounter("Memory", "Available MBytes");
            ManagementBaseObject[] systemData = WindowsBase.ExecuteWMIQuery("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem");
            // TotalPhysicalMemory is in bytes and only the first row is read, so the query must
            // return at least one. For 17179869184 bytes this gives 16384 MB; with 4096 MB
            // available the value becomes "Used : 12288 MB".
            double totalMBytes = Convert.ToDouble(systemData[0]["TotalPhysicalMemory"]) / (1024 * 1024);
            memoryUsage = $"Used : {Math.Round(totalMBytes - availableMemoryCounter.NextValue())} MB";
            sb.Append(memoryUsage);
            var itemAttribute = new ItemAttribute() { Name = ResXLocalization.GetString("DataValue"), Value = $"{sb.ToString()}" };

            componentItem.Attributes.Add(itemAttribute);
            componentItem.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty });
            componentItem.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = $"Install hardware with RAM of {string.Join("\n", RamUsageRequirement)}\n" });
            componentItem.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Error.ToString() });

            return componentItem;
        }

        /// <summary>
        /// Gets HDD information
        /// </summary>
        /// <param name="componentName">The component name</param>
        /// <returns></returns>
        public static ComponentItem GetHDDsageInfo(string componentName, List<string> hardDiskUsage)
        {
            ManagementBaseObject[] driveData = WindowsBase.ExecuteWMIQuery("SELECT * FROM Win32_LogicalDisk");
            var componentItem = new ComponentItem();
            componentItem.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("DataName"), Value = ResXLocalization.GetString("TEXT_DRIVE") });
            var itemAttribute = new ItemAttribute() { Name = ResXLocalization.GetString("DataValue") };
            // Lets the separator go before every qualifying drive except the first.
            bool firstOccurhedFlag = true;
            foreach (var diskData in driveData)
            {
                // Drives that report no FreeSpace or Size are left out of the list entirely.
                if (diskData["FreeSpace"] != null && diskData["Size"] != null)
                {
                    if (!firstOccurhedFlag)
                    {
                        //This is to ensure that there is no comma added after the last drive.  
                        itemAttribute.Value += ", ";
                    }
                    firstOccurhedFlag = false;
                    itemAttribute.Value += string.Format(ResXLocalization.GetString("TEXT_AVAILABLE_DISK_SPACE"), diskData["Caption"], GetMemory(diskData["FreeSpace"].ToString()), GetMemory(diskData["Size"].ToString()));
                }
            }

            // The separator only ever precedes a drive, so this trim matters only if the formatted
            // drive text itself ends with a comma and space.
            itemAttribute.Value = itemAttribute.Value.EndsWith(", ") ? itemAttribute.Value.Remove(itemAttribute.Value.Length - 2) : itemAttribute.Value;

            componentItem.Attributes.Add(itemAttribute);

            componentItem.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty });
            componentItem.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = $"Install hardware with hard disk of {string.Join("\n", hardDiskUsage)}\n" });
            componentItem.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Error.ToString() });

            return componentItem;
        }

        /// <summary>
        /// Divides by 1024 only while the next unit would be greater than 1, stopping at GB; the
        /// string "-1" maps to N/A.
        /// </summary>
        private static string GetMemory(string baseRam)
        {
            if (baseRam == "-1")
            {
                return "N/A";
            }
            double ram = Convert.ToDouble(baseRam);

            // Strictly greater than, so exactly 1024 bytes stays "1024 B". For 1610612736 bytes:
            // 1572864 KB, then 1536 MB, and since 1536/1024 is 1.5 the result is "1.50 GB".
            if ((ram / 1024) > 1)
            {
                ram = (ram / 1024);
                if ((ram / 1024) > 1)
                {
                    ram = (ram / 1024);
                    if ((ram / 1024) > 1)
                    {
                        ram = (ram / 1024);
                        // Values beyond 999 GB are not promoted to a larger unit; the format still
                        // prints every integer digit, as in "2048.00 GB".
                        return $"{ram.ToString("###.00")} GB";
                    }
                    return $"{ram.ToString("#######.00")} MB";
                }
                return $"{ram.ToString("##############.00")} KB";
            }
            // Byte counts of 1024 or less are printed as the plain number, without decimals.
            return $"{ram} B";
        }
        #endregion
    }
}
