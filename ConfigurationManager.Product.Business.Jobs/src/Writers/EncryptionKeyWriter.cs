/*
 * Replaces the databases' encryption key with the target system's own key by running an external
 * key-changer executable three times around a temporary copy of that key. Commit first exports the
 * current system key to a temp file in the migration folder. It then runs the tool with the source
 * key file named by a component, then with the temp target key in "overwritekeyfull" mode, and
 * finally with the temp key in "overwritekey" mode. Each step reports failure by cancelling the
 * shared CancellationTokenSource, and Commit checks the token between steps so that one failure
 * stops the rest. A finally block deletes the temp key file whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Product.Business.Jobs.UpgradeHelpers;
using ConfigurationManager.Product.Business.Jobs.Utilities;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    public class EncryptionKeyWriter : WriterJobBase
    {
        #region Constructors
        public EncryptionKeyWriter(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        /// <summary>
        /// Builds the job with a null argument list; none of this class's steps read job arguments.
        /// </summary>
        public EncryptionKeyWriter(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// We failed to get the target key to take. so we copy the encryption key locally then copy it and re-run the keychanger with the unique key option
        /// overwritekeyfull {tempfilepath} {registryKeyPath}
        /// </summary>
        /// <param name="archiveFilePath"></param>
        /// <param name="componentCollection"></param>
        /// <param name="cts"></param>
        /// <returns></returns>
        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection,
                                             CancellationTokenSource cts)
        {
            // Any exception from the steps, including the OperationCanceledException thrown by the
            // token checks, lands in the catch below and is turned into an error response instead
            // of leaving Commit.
            try
            {
                string encryptionKeyPath;
                // The export runs outside the inner try. If it throws, no delete is attempted. If
                // it only fails and cancels the token, the check below throws and the finally
                // still deletes the path, because the out value is assigned before the export
                // call.
                ExportTargetSystemEncryptionKey(MigrationFilesHelper.MigrationFolderPath, cts, out encryptionKeyPath);
                try
                {
                    // Throws if the export cancelled the token, or if the caller cancelled it,
                    // before any key is changed.
                    cts.Token.ThrowIfCancellationRequested();
                    // The tool runs in this fixed order: source key with overwritekey, temp target
                    // key with overwritekeyfull, then temp target key with overwritekey. A step
                    // that cancels the token stops all later steps at the next check.
                    EncryptDatabasesWithSourceKey(componentCollection, cts);
                    cts.Token.ThrowIfCancellationRequested();
                    EncryptDatabasesWithTempTargetKey(componentCollection, encryptionKeyPath, cts);
                    cts.Token.ThrowIfCancellationRequested();
                    UpdateRegistryWithTargetKey(encryptionKeyPath, componentCollection, cts);
                    cts.Token.ThrowIfCancellationRequested();
                }
                finally
                {
                    // The file is removed whether the steps finish or one of them throws.
                    DeleteTempKeyFile(encryptionKeyPath);
                }
            }
            catch (Exception ex)
            {
                // The exception message is passed to NotifyError, and whatever that returns
                // becomes Commit's result.
                return NotificationHelper.NotifyError(ex.Message, Name, String.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
            }
            return ErrorResponse.Success;
        }

        /// <summary>
        /// Runs the key changer in "overwritekey" mode with the temp target key file and the
        /// product's registry path. A non-zero exit code is reported and cancels the token without
        /// throwing. An exception is reported, cancels the token and is rethrown.
        /// </summary>
        private void UpdateRegistryWithTargetKey(string tempEncryptionKeyPath, ComponentCollection<Component> componentCollection,
                                                 CancellationTokenSource cts)
        {
            try
            {
                // The install folder comes from the product registry value "Location"; the tool
                // path is built relative to it as system\bin\SecurityUpdater.exe.
                var productInstallPath = EnterpriseUtilities.GetProductRegValue("", "Location");
                using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
                {
                    IInstallerAccess installerAccess = dependencyManager.GetService<IInstallerAccess>();

                    // Registry path is the base registry path joined with the installed version
                    // without service pack, as "{base}\{version}".
                    var cymeviaRegPath = string.Format(@"{0}\{1}", EnterpriseUtilities.RegistryPathCYMEVIA, ProductIdentifier.InstalledProductVersionWithoutServicePack());
                    var executeKeyChanger = System.IO.Path.Combine(productInstallPath, @"system\bin\SecurityUpdater.exe");

                    // Exit code 0 is the only result treated as success. Both paths are quoted so
                    // folders containing spaces stay single arguments.
                    if (!installerAccess.RunExecutableWithExitCode(executeKeyChanger, string.Format("overwritekey \"{0}\" \"{1}\"", tempEncryptionKeyPath, cymeviaRegPath), 0))
                    {
                        NotificationHelper.NotifyError("Unable to encrypt databases with original target key. Aborting Write To System operation.",
                                                       Name, String.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
                        // Cancelling instead of throwing relies on Commit's next
                        // ThrowIfCancellationRequested to end the run.
                        cts.Cancel();
                    }
                }
            }
            catch (Exception)
            {
                NotificationHelper.NotifyError("Unable to encrypt databases with original target key. Aborting Write To System operation.",
                                               Name, String.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
                cts.Cancel();
                // Rethrown so that Commit's catch skips the remaining steps.
                throw;
            }
        }

        /// <summary>
        /// Called only from Commit's finally block, so it also runs after a failed export.
        /// </summary>
        private void DeleteTempKeyFile(string tempEncryptionKeyPath)
        {
            STIOHelper.DeleteFile(tempEncryptionKeyPath);
        }

        /// <summary>
        /// Same tool call as the registry step, but in "overwritekeyfull" mode with the temp target
        /// key. Failures are signalled the same way: by cancelling on a bad exit code, and by
        /// cancelling and rethrowing on an exception.
        /// </summary>
        private void EncryptDatabasesWithTempTargetKey(ComponentCollection<Component> componentCollection, string tempEncryptionKeyPath,
                                                       CancellationTokenSource cts)
        {
            try
            {
                var productInstallPath = EnterpriseUtilities.GetProductRegValue("", "Location");
                using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
                {
                    IInstallerAccess installerAccess = dependencyManager.GetService<IInstallerAccess>();

                    var cymeviaRegPath = string.Format(@"{0}\{1}", EnterpriseUtilities.RegistryPathCYMEVIA, ProductIdentifier.InstalledProductVersionWithoutServicePack());
                    var executeKeyChanger = System.IO.Path.Combine(productInstallPath, @"system\bin\SecurityUpdater.exe");

                    if (!installerAccess.RunExecutableWithExitCode(executeKeyChanger, string.Format("overwritekeyfull \"{0}\" \"{1}\"", tempEncryptionKeyPath, cymeviaRegPath), 0))
                    {
                        NotificationHelper.NotifyError("Unable to encrypt databases with target key. Aborting Write To System operation.",
                                                       Name, String.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
                        cts.Cancel();
                    }
                }
            }
            catch (Exception)
            {
                NotificationHelper.NotifyError("Unable to encrypt databases with target key. Aborting Write To System operation.",
                                               Name, String.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
                cts.Cancel();
                throw;
            }
        }

        /// <summary>
        /// The source key path is found by name three levels deep. The component's Type, its item's
        /// Name and the attribute's Name must all equal SourceEncryptionFileComponentName, and the
        /// attribute's Value is the key file path.
        /// </summary>
        private void EncryptDatabasesWithSourceKey(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            // Single throws when no component or more than one matches. Since this lookup sits
            // outside the try below, that exception reaches Commit's catch without this method's
            // own notification.
            Component sourceKeyComponent = componentCollection.Components.Single(
                c => c.Type == Constants.SourceEncryptionFileComponentName);

            if (sourceKeyComponent == null)
            {
                NotificationHelper.NotifyError("Unable to encrypt databases with source key. Aborting Write To System operation.",
                                               Name, String.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
                cts.Cancel();
            }
            try
            {
                var sourceKeyFilePath = sourceKeyComponent.ComponentItems.Single(ci => ci.Name == Constants.SourceEncryptionFileComponentName).Attributes.Single(
                    attr => attr.Name == Constants.SourceEncryptionFileComponentName).Value;
                var productInstallPath = EnterpriseUtilities.GetProductRegValue("", "Location");

                using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
                {
                    IInstallerAccess installerAccess = dependencyManager.GetService<IInstallerAccess>();

                    var cymeviaRegPath = string.Format(@"{0}\{1}", EnterpriseUtilities.RegistryPathCYMEVIA, ProductIdentifier.InstalledProductVersionWithoutServicePack());
                    var executeKeyChanger = System.IO.Path.Combine(productInstallPath, @"system\bin\SecurityUpdater.exe");

                    // Uses "overwritekey" with the source key file, before either target-key run.
                    if (!installerAccess.RunExecutableWithExitCode(executeKeyChanger, string.Format("overwritekey \"{0}\" \"{1}\"", sourceKeyFilePath, cymeviaRegPath), 0))
                    {
                        NotificationHelper.NotifyError("Unable to encrypt databases with source key. Aborting Write To System operation.",
                                                       Name, String.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
                        cts.Cancel();
                    }
                }
            }
            catch (Exception)
            {
                NotificationHelper.NotifyError("Unable to encrypt databases with source key. Aborting Write To System operation.",
                                               Name, String.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
                cts.Cancel();
                throw;
            }
        }


        /// <summary>
        /// Commit passes MigrationFilesHelper.MigrationFolderPath as archiveFilePath, so the temp
        /// key lands in the migration folder.
        /// </summary>
        private void ExportTargetSystemEncryptionKey(string archiveFilePath, CancellationTokenSource cts, out string encryptionKeyPath)
        {
            using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                IUserAccess userAccess = dependencyManager.GetService<IUserAccess>();
                // The out path is set before the export is attempted, so Commit always has a path
                // to delete, even when the export fails.
                encryptionKeyPath = System.IO.Path.Combine(archiveFilePath, Constants.DefaultTempEncryptionFilename);
                // A false return is reported and cancels the token; Commit's first token check
                // then aborts before any key change.
                if (!userAccess.ExportEncryptionKeyToFile(encryptionKeyPath))
                {
                    NotificationHelper.NotifyError("Unable to export the temporary system key. Aborting Write To System operation.", Name,
                                                   string.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
                    cts.Cancel();
                }
            }
        }
        #endregion
    }
}
