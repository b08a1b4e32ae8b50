/*
 * Advises on the software the target version needs: operating system, SQL Server, .NET Framework,
 * IIS and licensing. Execute reads the target version from the "SourceAndTargetVersion" component,
 * queries WMI for the operating system's architecture, and looks up the target's expected software
 * for that architecture. Each helper turns one part of those expectations into an item, and the
 * five items form a new component appended to the caller's collection. Unlike CYMEVIASystemReader,
 * it works from the target version rather than the source version, and it checks IIS and licensing
 * instead of Office.
 */
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using ConfigurationManager.Product.Business.Jobs.Readers;
using ConfigurationManager.Product.Business.Jobs.UpgradeHelpers;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Management;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.UpgradeAdvisor
{
    [Export("JobsNameSpace", typeof(ReaderJobBase)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class SoftwareVersionsAndEditions : ReaderJobBase
    {
        public SoftwareVersionsAndEditions(string jobNameSpace, string jobName, IList<ConfigurationManager.Business.Core.Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        { }

        public SoftwareVersionsAndEditions(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName)
        { }

        public override ErrorResponse Execute(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            // If the component is missing, SingleOrDefault returns null and the following lines
            // throw NullReferenceException. Duplicates throw InvalidOperationException.
            var sourceAndTargetComponent = componentCollection.Components.Where(type => type.Type == "SourceAndTargetVersion").SingleOrDefault();
            var sourceVersionInfo = sourceAndTargetComponent.ComponentItems.Where(item => item.Name == "SourceVersion").SingleOrDefault().DisplayName;
            // The whole TargetVersion item is kept, but only its DisplayName is used below, both
            // as the lookup key and as the version passed to each helper.
            var targetVersionInfo = sourceAndTargetComponent.ComponentItems.Where(item => item.Name == "TargetVersion").SingleOrDefault();

            Component componentJobOutput = new Component();
            // This text differs from the "Software Versions and Editions" type used by
            // CYMEVIASystemReader, so code that matches components by Type must use this exact
            // string.
            componentJobOutput.Type = "Software Versions And Edition";

            ManagementBaseObject[] managementBaseObject = WindowsBase.ExecuteWMIQuery("SELECT * FROM Win32_OperatingSystem");
            string osArchitecture = string.Empty;
            // With several WMI results the last architecture is kept, and with none it stays
            // empty.
            foreach (ManagementBaseObject management in managementBaseObject)
            {
                osArchitecture = management["OSArchitecture"].ToString();
            };

            var productVersionInfo = CYMEVIAProductVersionInfo.GetProductInfo(targetVersionInfo.DisplayName, "SoftwareVersionsAndEditions", osArchitecture);
            componentJobOutput.ComponentItems.Add(SoftwareVersionsAndEditionsHelper.GetOSInformation(componentJobOutput.Type, targetVersionInfo.DisplayName, productVersionInfo["OsVersion"]));
            componentJobOutput.ComponentItems.Add(SoftwareVersionsAndEditionsHelper.GetSqlServerVersionInfo(componentJobOutput.Type, targetVersionInfo.DisplayName, productVersionInfo["SqlServer"]));
            componentJobOutput.ComponentItems.Add(SoftwareVersionsAndEditionsHelper.GetDotnetFrameWorkVersionInfo(componentJobOutput.Type, targetVersionInfo.DisplayName, productVersionInfo["DotnetFramework"]));
            componentJobOutput.ComponentItems.Add(SoftwareVersionsAndEditionsHelper.GetIISVersionAdviseOrRisk(componentJobOutput.Type, targetVersionInfo.DisplayName, productVersionInfo["IIS"]));
            // The licence item needs no version data and is built from the component type alone.
            componentJobOutput.ComponentItems.Add(SoftwareVersionsAndEditionsHelper.GetLicencedVersion(componentJobOutput.Type));
            componentCollection.Components.Add(componentJobOutput);
            return ErrorResponse.Success;
        }
    }
}
