/*
 * Checks the installed system's software against the requirements of the version being upgraded
 * from. Execute pulls the source version string out of the "SourceAndTargetVersion" component
 * already in the collection, asks WMI for the operating system's architecture, and looks up the
 * expected product versions for that source version and architecture. Four helper results
 * (operating system, SQL Server, .NET Framework and Office) become the items of one new "Software
 * Versions and Editions" component, which is appended to the same collection. That source and
 * target component must therefore be present before Execute runs.
 */
using ConfigurationManager.Business.Core;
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

namespace ConfigurationManager.Product.Business.Jobs.SystemStatus
{
    [Export("JobsNameSpace", typeof(ReaderJobBase))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CYMEVIASystemReader : ReaderJobBase
    {
        public CYMEVIASystemReader(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public CYMEVIASystemReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName)
        {
        }

        public override ErrorResponse Execute(ComponentCollection<Component> rootElement, CancellationTokenSource cts)
        {
            // SingleOrDefault yields null when either the component or its "SourceVersion" item is
            // absent, and the chained member access then throws NullReferenceException. More than
            // one match throws InvalidOperationException.
            var sourceVersion = rootElement.Components.Where(type => type.Type == "SourceAndTargetVersion").SingleOrDefault()
                                 .ComponentItems.Where(item => item.Name == "SourceVersion").SingleOrDefault().DisplayName;

            Component component = new Component();
            component.Type = "Software Versions and Editions";

            ManagementBaseObject[] managementBaseObject = WindowsBase.ExecuteWMIQuery("SELECT * FROM Win32_OperatingSystem");
            string osArchitecture = string.Empty;
            // If WMI returns several objects, the last one's architecture is kept. If it returns
            // none, the lookup gets an empty architecture.
            foreach (ManagementBaseObject management in managementBaseObject)
            {
                osArchitecture = management["OSArchitecture"].ToString();
            };

            var productVersionInfo = CYMEVIAProductVersionInfo.GetProductInfo(sourceVersion, "SoftwareVersionsAndEditions", osArchitecture);
            // Each helper receives the component type, the source version and its own part of the
            // lookup result, and the items keep this order: OS, SQL Server, .NET Framework,
            // Office.
            component.ComponentItems.Add(SoftwareVersionsAndEditionsHelper.GetOSHealthInformation(component.Type, sourceVersion, productVersionInfo["OsVersion"]));
            component.ComponentItems.Add(SoftwareVersionsAndEditionsHelper.GetSqlServerVersionHealthInfo(component.Type, sourceVersion, productVersionInfo["SqlServer"]));
            component.ComponentItems.Add(SoftwareVersionsAndEditionsHelper.GetDotnetFrameWorkVersionHealthInfo(component.Type, sourceVersion, productVersionInfo["DotnetFramework"]));
            component.ComponentItems.Add(SoftwareVersionsAndEditionsHelper.GetOfficeVersionsHealthInfo(component.Type, sourceVersion, productVersionInfo["MsOffice"]));
            // The result leaves only through the caller's collection, and any run that gets this
            // far returns Success.
            rootElement.Components.Add(component);
            return ErrorResponse.Success;
        }
    }
}
