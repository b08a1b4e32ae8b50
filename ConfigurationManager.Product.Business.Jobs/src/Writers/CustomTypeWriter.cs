/*
 * Restores custom device type files (.ion and .xml) from an archive into the installation. Commit
 * reads three folder arguments and calls CopyTranslatorFiles once per folder. That method copies
 * the top level of a folder from the archive into the same relative path under InstallationPath.
 * During an upgrade, a file whose name already exists in the target folder is sent to the
 * migration folder instead of overwriting the installed one. For the configurator translators, a
 * match in the system translators folder, ignoring an "ext_" prefix, counts too. Every file found
 * is marked processed on the component under its name without extension.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.UpgradeHelpers;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    public class CustomTypeWriter : WriterJobBase
    {
        public CustomTypeWriter(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments) { }

        public CustomTypeWriter(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null) { }

        public override ErrorResponse Commit(string archiveFilePath, Framework.SharedTypes.Classes.ConfigurationModel.ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
             NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_WRITING_CUSTOMDEVICETYPES"), Name, string.Empty, string.Empty, this.Name);

            Component component = GetComponent(componentCollection);
            // When no matching component or no arguments exist, nothing is copied and NoError is
            // still returned.
            if (component != null && Arguments != null)
            {
                //Path to the folder containing the Configurator templates
                string locConfigTemplates = Extensions.Extensions.GetArgumentValue(Arguments, "LocConfigTemplates");
                //Path to the folder containing the Configurator translators
                string locConfigTranslators = Extensions.Extensions.GetArgumentValue(Arguments, "LocConfigTranslators");
                //Path to the folder containing the System translators
                string locSystemTranslators = Extensions.Extensions.GetArgumentValue(Arguments, "LocSystemTranslators");

                // The system translators are restored first, so in the third call the upgrade
                // check against the system folder also sees files this call has just copied there.
                CopyTranslatorFiles(locSystemTranslators, archiveFilePath, false, locSystemTranslators, component, cts);
                CopyTranslatorFiles(locConfigTemplates, archiveFilePath, false, locSystemTranslators, component, cts);
                CopyTranslatorFiles(locConfigTranslators, archiveFilePath, true, locSystemTranslators, component, cts);
            }

            return ErrorResponse.NoError;
        }

        /// <summary>
        /// relativePath is joined to both the archive root and InstallationPath, and systemPath is
        /// joined to InstallationPath. systemPath is listed in every upgrade run, but it only
        /// affects the result when checkInSystem is true.
        /// </summary>
        private void CopyTranslatorFiles(string relativePath, string archivePath, bool checkInSystem, string systemPath, Component configItem, CancellationTokenSource cts)
        {
            string arcLocConfigTemplates = System.IO.Path.Combine(archivePath, relativePath);
            string targetLocConfigTemplates = System.IO.Path.Combine(InstallationPath, relativePath);
            var arcDir = new STDirectoryInfo(arcLocConfigTemplates);
            var targetDir = new STDirectoryInfo(targetLocConfigTemplates);
            // The target folder is created before the Exists test, so in practice only a missing
            // archive folder skips the copy.
            targetDir.Create();
            var systemDir = new STDirectoryInfo(System.IO.Path.Combine(InstallationPath, systemPath));

            if (arcDir.Exists && targetDir.Exists)
            {
                // Only files directly in the folder are taken; subfolders are ignored.
                var ionFiles = arcDir.GetFiles("*.ion", SearchOption.TopDirectoryOnly).ToList();
                var xmlFiles = arcDir.GetFiles("*.xml", SearchOption.TopDirectoryOnly).ToList();

                if (Operation == ConfigurationManagerUseCases.Upgrade)
                {
                    var tranIonFiles = targetDir.GetFiles("*.ion", SearchOption.TopDirectoryOnly).ToList();
                    var tranXmlFiles = targetDir.GetFiles("*.xml", SearchOption.TopDirectoryOnly).ToList();

                    var sysIonFiles = systemDir.GetFiles("*.ion", SearchOption.TopDirectoryOnly).ToList();
                    var sysXmlFiles = systemDir.GetFiles("*.xml", SearchOption.TopDirectoryOnly).ToList();

                    ionFiles.ForEach(file =>
                    {
                        // Names are lowercased on both sides, so "Relay.ION" and "relay.ion" count
                        // as the same file.
                        bool exists = tranIonFiles.Any(sys => sys.Name.ToLowerInvariant() == file.Name.ToLowerInvariant());

                        if (checkInSystem)
                        {
                            string sysFileName = file.Name.ToLowerInvariant();
                            // Example: "EXT_Breaker.ion" lowercases to "ext_breaker.ion" and loses
                            // four characters to become "breaker.ion", which then matches a system
                            // file "Breaker.ion".
                            string baseFilename = sysFileName.StartsWith("ext_") ? sysFileName.Remove(0, 4) : sysFileName;
                            exists |= sysIonFiles.Any(sys => sys.Name.ToLowerInvariant() == baseFilename);
                        }

                        if (exists)
                        {
                            // The installed file is left untouched and the archive copy is parked
                            // in the migration folder, under the same relative path shown in the
                            // log.
                            MigrationFilesHelper.CopyFileToMigrationFolder(archivePath, file.FullName, this.Name);
                            NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_COPYING_TO_MIGRATION_FOLDER"), file.Name, System.IO.Path.Combine(MigrationFilesHelper.MigrationFolderPath, relativePath)), Name, string.Empty, string.Empty, Name, LogType.Information);
                        }
                        else
                        {
                            CopyToTarget(targetDir, file);
                        }

                        // The item is marked processed in both branches, whether the file was
                        // copied or parked.
                        SetItemProcessed(configItem, System.IO.Path.GetFileNameWithoutExtension(file.Name));
                    });

                    xmlFiles.ForEach(file =>
                    {
                        bool exists = tranXmlFiles.Any(sys => sys.Name.ToLowerInvariant() == file.Name.ToLowerInvariant());

                        if (checkInSystem)
                        {
                            string sysFileName = file.Name.ToLowerInvariant();
                            string baseFilename = sysFileName.StartsWith("ext_") ? sysFileName.Remove(0, 4) : sysFileName;
                            exists |= sysXmlFiles.Any(sys => sys.Name.ToLowerInvariant() == baseFilename);
                        }

                        if (exists)
                        {
                            MigrationFilesHelper.CopyFileToMigrationFolder(archivePath, file.FullName, this.Name);
                            NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_COPYING_TO_MIGRATION_FOLDER"), file.Name, System.IO.Path.Combine(MigrationFilesHelper.MigrationFolderPath, relativePath)), Name, string.Empty, string.Empty, Name, LogType.Information);
                        }
                        else
                        {
                            CopyToTarget(targetDir, file);
                        }

                        SetItemProcessed(configItem, System.IO.Path.GetFileNameWithoutExtension(file.Name));
                    });
                }
                else
                {
                    // Outside an upgrade, every archive file overwrites any file of the same name
                    // in the target.
                    ionFiles.ForEach(file =>
                    {
                        CopyToTarget(targetDir, file);
                        SetItemProcessed(configItem, System.IO.Path.GetFileNameWithoutExtension(file.Name));
                    });

                    xmlFiles.ForEach(file =>
                    {
                        CopyToTarget(targetDir, file);
                        SetItemProcessed(configItem, System.IO.Path.GetFileNameWithoutExtension(file.Name));
                    });
                }
            }
        }

        /// <summary>
        /// The copy keeps the source file name and passes true as the overwrite flag, replacing any
        /// existing file.
        /// </summary>
        private void CopyToTarget(STDirectoryInfo targetDir, STFileInfo file)
        {
            string target = System.IO.Path.Combine(targetDir.FullName, file.Name);
            STIOHelper.CopyFile(file.FullName, target, true);
        }
    }
}
