/*
 * Tests the upgrade advisor from three sides. It checks the source and target versions taken from
 * the test product, then reaches the version-check helpers by reflection against registry keys the
 * test writes itself, and finally exports an analyzed collection to PDF. Every test creates a new
 * advisor through Advisor, so no advisor state carries from one test to the next. The registry
 * test writes under HKLM, which needs administrator rights, and removes its keys in a finally
 * block whether or not an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using Microsoft.Win32;
using Xunit;

namespace ConfigurationManager.Tests.Jobs
{
    /// <summary>
    /// The Upgrade Advisor (013's UpgradeAdviceManager, created by type name as 014's settings
    /// name it) over the shipped Upgrade Advisor job file.
    /// </summary>
    public class JobsUpgradeAdvisorTests
    {
        /// <summary>
        /// The type is found by its assembly-qualified name, so the test needs no compile-time
        /// reference to that assembly. If the name doesn't resolve, Type.GetType returns null and
        /// CreateInstance throws.
        /// </summary>
        private static IUpgradeAdvisor Advisor()
        {
            return (IUpgradeAdvisor)Activator.CreateInstance(Type.GetType("ConfigurationManager.Business.Core.UpgradeAdviceManager, ConfigurationManager.Business.Core"));
        }

        [Fact]
        public void SourceAndTargetVersionsComeFromTheInstalledProductAndTheJobFile()
        {
            using (new JobsInstalledProduct())
            {
                var versions = new ComponentCollection<Component>();

                // The advisor fills the empty collection with a "SourceVersion" and a
                // "TargetVersions" component. Each holds one item with an attribute of the same
                // name.
                Advisor().GetSourceAndTargetVersions(versions, new CancellationTokenSource());

                string target = versions.Components.Single(c => c.Type == "TargetVersions").ComponentItems.Single().GetAttributeValue("TargetVersions");
                string source = versions.Components.Single(c => c.Type == "SourceVersion").ComponentItems.Single().GetAttributeValue("SourceVersion");
                // The installed version is the latest one, and the shipped version data knows both
                // as System Status (source) and the Upgrade Advisor (target) look them up.
                Assert.Equal("Power Monitoring Expert8.2", source);
                // Because the installed version is the newest, source and target come out as the
                // same string.
                Assert.Equal(source, target);
                // The combined name-and-version string is the lookup key, so both strings must be
                // known to the version data for these entries to be non-empty.
                Assert.NotEmpty(CYMEVIAProductVersionInfo.GetProductInfo(source, "ComputerHardwareRequirements", string.Empty)["Processor"]);
                Assert.NotEmpty(CYMEVIAProductVersionInfo.GetProductInfo(target, "SoftwareVersionsAndEditions", string.Empty)["OsVersion"]);
            }
        }

        [Fact]
        public void OneInstalledOfTheListedVersionsIsEnough()
        {
            // These keys follow the layouts .NET Framework setup and IIS use. Version, SP 1 and
            // Install 1 stand for .NET 3.5 SP1, and MajorVersion 8 with MinorVersion 5 stands for
            // IIS 8.5.
            const string ndp = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";
            const string iis = @"Software\Microsoft\InetStp";
            using (RegistryKey v35 = Registry.LocalMachine.CreateSubKey(ndp + @"\v3.5"))
            {
                v35.SetValue("Version", "3.5.30729.01");
                v35.SetValue("SP", 1);
                v35.SetValue("Install", 1);
            }
            using (RegistryKey inetStp = Registry.LocalMachine.CreateSubKey(iis))
            {
                inetStp.SetValue("MajorVersion", 8);
                inetStp.SetValue("MinorVersion", 5);
            }
            try
            {
                // The helper type is reached by its full name through the assembly of a public
                // type. GetType returns null if that name doesn't match.
                Type helper = typeof(CYMEVIAProductVersionInfo).Assembly.GetType("ConfigurationManager.Product.Business.Jobs.UpgradeHelpers.SoftwareVersionsAndEditionsHelper");
                // Each check is a static method taking (string, string, List<string>). Its result
                // is cast to ComponentItem, and the value of its third attribute (index 2) is
                // compared.
                Func<string, object[], string> expected = (check, args) => ((ComponentItem)helper.GetMethod(check, new[] { typeof(string), typeof(string), typeof(List<string>) }).Invoke(null, args)).Attributes[2].Value.ToString();
                // The first list names .NET 3.5 SP1, which matches the key written above. The
                // second list names only 4.5 and 4.6, and the test expects "Failed" for it.
                var dotNet = new List<string> { "Microsoft .NET Framework,3.5,Service Pack 1", "Microsoft .NET Framework,4.5" };
                var missingDotNet = new List<string> { "Microsoft .NET Framework,4.5", "Microsoft .NET Framework,4.6" };

                Assert.Equal("Passed", expected("GetDotnetFrameWorkVersionHealthInfo", new object[] { "Software", "8.2", dotNet }));
                Assert.Equal("Failed", expected("GetDotnetFrameWorkVersionHealthInfo", new object[] { "Software", "8.2", missingDotNet }));
                Assert.StartsWith("Supported", expected("GetDotnetFrameWorkVersionInfo", new object[] { "Software", "8.2", dotNet }));
                // IIS 8.5 from the key is in the first list, so the result is supported. The
                // second list holds only 10.0, so the result is not.
                Assert.StartsWith("Supported", expected("GetIISVersionAdviseOrRisk", new object[] { "Software", "8.2", new List<string> { "IIS : 7.5", "IIS : 8.0", "IIS : 8.5" } }));
                Assert.StartsWith("Not supported", expected("GetIISVersionAdviseOrRisk", new object[] { "Software", "8.2", new List<string> { "IIS : 10.0" } }));
            }
            finally
            {
                // DeleteSubKeyTree removes each key together with all its subkeys and values.
                Registry.LocalMachine.DeleteSubKeyTree(ndp);
                Registry.LocalMachine.DeleteSubKeyTree(iis);
            }
        }

        [Fact]
        public void SaveExportsTheAnalyzedCollectionToPdf()
        {
            using (var product = new JobsInstalledProduct())
            {
                // As the view analyzes: its source/target component first, then the analysis
                // items (data name, value, expected value, expected procedure, item type).
                var analyzed = new ComponentCollection<Component>();
                // The first component carries the target version in its item's DisplayName.
                var versions = new Component { Type = "SourceAndTargetVersion" };
                versions.ComponentItems.Add(new ComponentItem { Name = "TargetVersion", DisplayName = "Power Monitoring Expert8.2" });
                analyzed.Components.Add(versions);
                var hardware = new Component { Type = "Computer Hardware Status" };
                var item = new ComponentItem { Name = "Processor Info" };
                // The five attributes are added in the order the comment above gives, with an
                // empty expected value in third place.
                foreach (string value in new[] { "Processor", "4 cores", "", "Install one of Processor", "Information" })
                {
                    item.Attributes.Add(new ItemAttribute { Name = "Data", Value = value });
                }
                hardware.ComponentItems.Add(item);
                analyzed.Components.Add(hardware);
                string pdf = Path.Combine(product.Root, "upgradeAdvisor.pdf");

                Advisor().Save(pdf, analyzed, new CancellationTokenSource());

                // A PDF file begins with the "%PDF" header, so reading it as text is enough to
                // check that a PDF was written.
                Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            }
        }
    }
}
