/*
 * Reports processor, RAM and disk status as a "Computer Hardware Status" component, comparing live
 * machine data with the hardware requirements listed for the source version. The source version is
 * read from a component that must already be in the shared collection, and the requirement lists
 * it selects are handed to ComputerHardwareStatusHelper, one per item.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Readers;
using ConfigurationManager.Product.Business.Jobs.UpgradeHelpers;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.SystemStatus
{
    internal class SystemComputerHardwareStatus : ReaderJobBase
    {
        #region ctor
        public SystemComputerHardwareStatus(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public SystemComputerHardwareStatus(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }
        #endregion

        public override ErrorResponse Execute(ComponentCollection<ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component> componentCollection, CancellationTokenSource cts)
        {
            var component = new ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component();

            // Needs exactly one SourceAndTargetVersion component holding one SourceVersion item;
            // if either is missing, SingleOrDefault yields null and the chained access throws, and
            // duplicates make SingleOrDefault itself throw.
            var sourceVersion = componentCollection.Components.Where(type => type.Type == "SourceAndTargetVersion").SingleOrDefault().
                                ComponentItems.Where(item => item.Name == "SourceVersion").SingleOrDefault().DisplayName;
            WindowsBase.ExecuteWMIQuery("SELECT * FROM Win32_Processor");
            component.Type = "Computer Hardware Status";
            // The result is indexed by Processor, RAMUSAGE and HDDUSAGE, and each list becomes the
            // expected-procedure text of the matching item.
            var dataList = Helpers.CYMEVIAProductVersionInfo.GetProductInfo(sourceVersion, "ComputerHardwareRequirements", string.Empty);
            component.ComponentItems.Add(ComputerHardwareStatusHelper.GetProcessorInfo(component.Type, dataList["Processor"]));
            component.ComponentItems.Add(ComputerHardwareStatusHelper.GetRAMUsageInfo(component.Type, dataList["RAMUSAGE"]));
            component.ComponentItems.Add(ComputerHardwareStatusHelper.GetHDDsageInfo(component.Type, dataList["HDDUSAGE"]));

            componentCollection.Components.Add(component);

            return ErrorResponse.NoError;
        }
    }
}
