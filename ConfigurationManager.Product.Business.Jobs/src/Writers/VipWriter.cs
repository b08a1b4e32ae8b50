/*
 * Restores VIP folders from an archive into the installation and then registers their services.
 * Commit reads the archived component collection from ComponentCollection.json, takes the VIPs
 * component, and reads the server name from the OS component. The item that was the source
 * machine's default VIP is renamed to the local machine's default name. Each item's folder is
 * copied from the archive's Location_Config path to the same relative path under InstallationPath,
 * marked processed and reported as progress. The installer service then registers the VIP services
 * once for the whole target folder.
 */
namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using ConfigurationManager.Business.Core;
    using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
    using ConfigurationManager.Business.Cymevia.Common.Services;
    using ConfigurationManager.Business.Utilities;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Constants;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Product.Business.Jobs.Helpers;
    using ConfigurationManager.Product.Business.Jobs.Localization;
    using ConfigurationManager.Product.Business.Jobs.Utilities;

    using Constants = ConfigurationManager.Framework.SharedTypes.Constants.Constants;

    public class VipWriter : WriterJobBase
    {
        public VipWriter(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            var vips = ComponentCollectionHelper.GetComponentCollectionFromFile(archiveFilePath, "ComponentCollection.json");
            var vipsArchived = GetComponent(vips, "VIPs");
            // Only the first item of the OS component is read. If it or its server name attribute
            // is absent, serverFqdn stays empty and the default source name becomes "VIP.".
            var serverArchived = GetComponent(vips, Constants.OsJobName)?.ComponentItems.FirstOrDefault();
            var serverFqdn = string.Empty;
            if (serverArchived != null)
            {
                var serverName = serverArchived.Attributes.SingleOrDefault(p => p.Name.Equals(Constants.OsAttributeServerName));
                if (serverName != null)
                {
                    serverFqdn = serverName.Value;
                }
            }

            NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_WRITING_VIPS"), Name, string.Empty, string.Empty, Name, LogType.Information);

            // The only constructor passes null Arguments, so unless Arguments is set afterwards
            // the job logs and returns Continue here without writing anything.
            if (Arguments == null)
            {
                return ErrorResponse.Continue;
            }

            if (vipsArchived != null)
            {
                var vipSourcePath = Arguments.Single(p => p.Name.Equals("Location_Config"));

                var vipComponents = vipsArchived.ComponentItems;
                var count = 0;

                // Example: for an archive from host SRV1 restored on machine NEW2, item VIP.SRV1
                // is renamed VIP.NEW2 before copying.
                string defaultTargetVipName = $"VIP.{Environment.MachineName}";
                string defaultSourceVipName = $"VIP.{serverFqdn}";

                foreach (var ci in vipComponents)
                {
                    if (ci.Name == defaultSourceVipName)
                    {
                        ci.Name = defaultTargetVipName;
                    }

                    // Both paths depend only on Location_Config, so they are the same on every
                    // pass.
                    var sourcePath = Path.Combine(archiveFilePath, vipSourcePath.Value);
                    var targetPath = Path.Combine(InstallationPath, vipSourcePath.Value);
                    UpdateVipConfiguration(ci, sourcePath, targetPath, defaultTargetVipName, defaultSourceVipName);
                    // Processed is set on the collection read from the archive file, not on the
                    // componentCollection parameter.
                    ci.Processed = true;
                    count++;
                    NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("WRITING"), ci.Name, count, vipComponents.Count, cts);
                }

                var sourceInstallPath = Path.Combine(InstallationPath, vipSourcePath.Value);
                var sourceVipManagement = Path.Combine(InstallationPath, "system\\bin\\vip.exe");

                // Register Vip services
                using (var dependencyMgr = new DependencyManager(ProductIdentifier.InstalledProductVersion))
                {
                    var installerAccess = dependencyMgr.GetService<IInstallerAccess>();
                    // Called once after all copies, with the installed Location_Config folder, the
                    // installer service's machine name and vip.exe under system\bin.
                    installerAccess.RegisterVipServices(sourceInstallPath, MachineName, sourceVipManagement);
                }
            }

            return ErrorResponse.Continue;
        }

        private void UpdateVipConfiguration(ComponentItem vip, string sourcePath, string targetPath, string defaultTargetVipName, string defaultSourceVipName)
        {
            var vipTargetLocation = $"{targetPath}\\{vip.Name}";
            // A renamed default VIP is copied from its original archived folder, e.g. target
            // ...\VIP.NEW2 from source ...\VIP.SRV1. Other VIPs use the same name on both sides.
            var vipSourceLocation = $"{sourcePath}\\{(vip.Name == defaultTargetVipName ? defaultSourceVipName : vip.Name)}";
            FolderCopy.Copy(vipSourceLocation, vipTargetLocation, true, true);
        }
    }
}
