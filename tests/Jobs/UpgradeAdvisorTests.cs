using System;
using System.IO;
using System.Linq;
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using Xunit;

namespace ConfigurationManager.Tests.Jobs
{
    /// <summary>
    /// The Upgrade Advisor (013's UpgradeAdviceManager, created by type name as 014's settings
    /// name it) over the shipped Upgrade Advisor job file.
    /// </summary>
    public class JobsUpgradeAdvisorTests
    {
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

                Advisor().GetSourceAndTargetVersions(versions, new CancellationTokenSource());

                string target = versions.Components.Single(c => c.Type == "TargetVersions").ComponentItems.Single().GetAttributeValue("TargetVersions");
                string source = versions.Components.Single(c => c.Type == "SourceVersion").ComponentItems.Single().GetAttributeValue("SourceVersion");
                // The installed version is the latest one, and the shipped version data knows both
                // as System Status (source) and the Upgrade Advisor (target) look them up.
                Assert.Equal("Power Monitoring Expert8.2", source);
                Assert.Equal(source, target);
                Assert.NotEmpty(CYMEVIAProductVersionInfo.GetProductInfo(source, "ComputerHardwareRequirements", string.Empty)["Processor"]);
                Assert.NotEmpty(CYMEVIAProductVersionInfo.GetProductInfo(target, "SoftwareVersionsAndEditions", string.Empty)["OsVersion"]);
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
                var versions = new Component { Type = "SourceAndTargetVersion" };
                versions.ComponentItems.Add(new ComponentItem { Name = "TargetVersion", DisplayName = "Power Monitoring Expert8.2" });
                analyzed.Components.Add(versions);
                var hardware = new Component { Type = "Computer Hardware Status" };
                var item = new ComponentItem { Name = "Processor Info" };
                foreach (string value in new[] { "Processor", "4 cores", "", "Install one of Processor", "Information" })
                {
                    item.Attributes.Add(new ItemAttribute { Name = "Data", Value = value });
                }
                hardware.ComponentItems.Add(item);
                analyzed.Components.Add(hardware);
                string pdf = Path.Combine(product.Root, "upgradeAdvisor.pdf");

                Advisor().Save(pdf, analyzed, new CancellationTokenSource());

                Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            }
        }
    }
}
