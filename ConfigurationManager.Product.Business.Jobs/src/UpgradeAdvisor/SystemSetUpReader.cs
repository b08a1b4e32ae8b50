/*
 * Gathers a snapshot of how the system is set up into one "System SetUp" component. Execute asks
 * eight helper methods in turn for modems, connection schedules, sites, devices, translator files,
 * databases with their sizes, VIPs and reports. Each result is tagged with the component type, and
 * the finished component is appended to the collection. Unlike the version-based readers, Execute
 * reads no earlier component and no job argument.
 */
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Readers;
using ConfigurationManager.Product.Business.Jobs.UpgradeHelpers;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.UpgradeAdvisor
{
    [Export("JobsNameSpace", typeof(ReaderJobBase)), PartCreationPolicy(CreationPolicy.NonShared)]
    internal class SystemSetUpReader : ReaderJobBase
    {
        public SystemSetUpReader(string jobNameSpace, string jobName, IList<ConfigurationManager.Business.Core.Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public SystemSetUpReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName)
        {
        }

        public override ErrorResponse Execute(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            Component jobOutput = new Component();
            jobOutput.Type = "System SetUp";

            // Items appear in the component in the order they are added here. An exception from
            // any helper stops the job before the component is added to the collection.
            jobOutput.ComponentItems.Add(SystemSetUpHelper.GetModemInformation(jobOutput.Type));
            jobOutput.ComponentItems.Add(SystemSetUpHelper.GetConnectionScheduleInformation(jobOutput.Type));
            jobOutput.ComponentItems.Add(SystemSetUpHelper.GetSites(jobOutput.Type));
            jobOutput.ComponentItems.Add(SystemSetUpHelper.GetDevices(jobOutput.Type));
            jobOutput.ComponentItems.Add(SystemSetUpHelper.GetTranslatorFilesInformation(jobOutput.Type));
            jobOutput.ComponentItems.Add(SystemSetUpHelper.GetDatabasesAndSizes(jobOutput.Type));
            jobOutput.ComponentItems.Add(SystemSetUpHelper.GetVIPsInfo(jobOutput.Type));
            jobOutput.ComponentItems.Add(SystemSetUpHelper.GetReportsInfo(jobOutput.Type));
            componentCollection.Components.Add(jobOutput);

            return ErrorResponse.Success;
        }
    }
}
