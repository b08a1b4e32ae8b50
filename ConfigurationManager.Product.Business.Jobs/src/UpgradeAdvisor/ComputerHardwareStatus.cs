/*
 * Checks the machine's processor, memory and disk against the hardware requirements of the target
 * version. Execute reads the "SourceAndTargetVersion" component from the collection and takes its
 * "TargetVersion" item's display name. It fetches the "ComputerHardwareRequirements" entry for
 * that version with no architecture and appends one component holding a processor item, a RAM item
 * and a disk item. The source and target component has to be in the collection before Execute
 * runs.
 */
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Readers;
using ConfigurationManager.Product.Business.Jobs.UpgradeHelpers;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.UpgradeAdvisor
{
    [Export("JobsNameSpace", typeof(ReaderJobBase))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class ComputerHardwareStatus : ReaderJobBase
    {
        public ComputerHardwareStatus(string jobNameSpace, string jobName, IList<ConfigurationManager.Business.Core.Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public ComputerHardwareStatus(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName)
        {
        }

        public override ErrorResponse Execute(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            Component jobOutput = new Component();
            // SingleOrDefault returns null when this component is absent, which makes the next two
            // lines throw NullReferenceException.
            var sourceAndTargetComponent = componentCollection.Components.Where(type => type.Type == "SourceAndTargetVersion").SingleOrDefault();
            var sourceVersionInfo = sourceAndTargetComponent.ComponentItems.Where(item => item.Name == "SourceVersion").SingleOrDefault().DisplayName;
            var targetVersionInfo = sourceAndTargetComponent.ComponentItems.Where(item => item.Name == "TargetVersion").SingleOrDefault();

            // The component type is a localized string, so its text varies with the resource
            // culture, and every item below is tagged with it.
            jobOutput.Type = ResXLocalization.GetString("TEXT_COMPUTERHARDWARESTATUTUS");

            // Unlike the software readers, this reader makes no WMI architecture lookup, so it
            // passes an empty architecture.
            var productVersion = CYMEVIAProductVersionInfo.GetProductInfo(targetVersionInfo.DisplayName, "ComputerHardwareRequirements", string.Empty);

            jobOutput.ComponentItems.Add(ComputerHardwareStatusHelper.GetProcessorInfo(jobOutput.Type, productVersion["Processor"]));
            jobOutput.ComponentItems.Add(ComputerHardwareStatusHelper.GetRAMUsageInfo(jobOutput.Type, productVersion["RAMUSAGE"]));
            jobOutput.ComponentItems.Add(ComputerHardwareStatusHelper.GetHDDsageInfo(jobOutput.Type, productVersion["HDDUSAGE"]));
            // Output travels only through the caller's collection, and any run that reaches this
            // point returns Success.
            componentCollection.Components.Add(jobOutput);

            return ErrorResponse.Success;
        }
    }
}
