using System.Collections.Generic;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using System;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Exceptions;
using ConfigurationManager.Product.Business.Jobs.Localization;
using System.Collections;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Framework.SharedTypes.Operations;
using ConfigurationManager.Product.Business.Jobs.Interfaces;
using System.Linq;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using ConfigurationManager.Framework.SharedTypes.Messages;
using System.ServiceProcess;
using ConfigurationManager.Framework.SharedTypes.Classes;
using System.Xml.Serialization;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using System.IO;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using System.Reflection;
using System.Xml.Schema;
using System.Threading;
using ConfigurationManager.Product.Business.Jobs.Attachments;

namespace ConfigurationManager.Product.Business.Jobs
{
    /// <summary>
    /// Implements IProduct that handles the exposed functionality
    /// </summary>
    public class ProductConfigurationBase : IProduct
    {
        private readonly string _name;
        private readonly string _nameSpace;
        private readonly IList<IJob> _jobList;

        /// <summary>
        /// Initializes IProduct instance
        /// </summary>
        /// <param name="productNameSpace">Product's namespace</param>
        /// <param name="productName">Product name</param>
        /// <param name="jobList">List of Job's for this product</param>
        public ProductConfigurationBase(string productNameSpace, string productName, IList<IJob> jobList,string sourceVersion,string targetVersion)
        {
            this._nameSpace = productNameSpace;
            this._name = productName;
            this._jobList = jobList;
            SourceVersion = sourceVersion;
            TargetVersion = targetVersion;
        }

        /// <summary>
        /// Initializes IProduct instance
        /// </summary>
        /// <param name="productNameSpace">Product's namespace</param>
        /// <param name="productName">Product name</param>
        public ProductConfigurationBase(string productNameSpace, string productName)
        {
            // With this constructor JobList stays null, and so do SourceVersion and TargetVersion.
            // Execute and Commit iterate JobList, so they need the other constructor.
            this._nameSpace = productNameSpace;
            this._name = productName;
        }

        /// <summary>
        /// Gets the List of deployable jobs for the product.
        /// </summary>
        public IList<IJob> JobList { get { return _jobList; } }

        /// <summary>
        /// Gets the name of the Product.
        /// </summary>
        public string Name { get { return _name; } }

        /// <summary>
        /// Gets the namespace which defines unique identification for the Product.
        /// </summary>
        public string Namespace { get { return _nameSpace; } }

        /// <summary>
        /// Validates the user credentials
        /// </summary>
        /// <param name="username">User name</param>
        /// <param name="password">Password</param>
        /// <returns>Valid/In valid</returns>
        public virtual LoginValidation ValidateCredentials(string username, string password)
        {
            return EnterpriseUtilities.ValidateCredentials(username, password);
        }

        /// <summary>
        /// Gets the flag indicating whether authentication is required
        /// </summary>
        /// <returns>True/False</returns>
        public virtual bool IsAthenticationRequired()
        {
            // The stored credentials are validated again on every call. A logged-in user whose
            // credentials no longer validate must authenticate again.
            if (EnterpriseUtilities.LoggedIn && EnterpriseUtilities.ValidateCredentials(EnterpriseUtilities.UserName, EnterpriseUtilities.Password) == LoginValidation.Valid)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Validates Required system for the product to run gets executed.
        /// </summary>
        /// <exception cref="SystemNotFoundException">In case the required environment for the configuration update is absent.</exception>
        public virtual void ValidateSystem()
        {
            // Every later step needs the installed system, so its absence stops the run with a
            // localized message.
            if (EnterpriseUtilities.IsCYMEVIAInstalled() == false )
            {
                throw new SystemNotFoundException(new string[1] { ResXLocalization.GetString("loc_system_not_found") }, ResXLocalization.GetString("CYMEVIAInstallationNotFound"));
            }
        }

        /// <summary>
        /// Executes job list. Executes Evaluate, Create and Apply methods for all the jobs in the job list.
        /// </summary>
        /// <param name="paramenters">Execution related parameters</param>
        public virtual void Execute(params object[] paramenters)
        {
            // Jobs run in list order and each receives the same parameters. Jobs that are not
            // IGenericJob are skipped silently.
            foreach (var job in this.JobList)
            {
                IGenericJob genJob = job as IGenericJob;
                if (genJob != null)
                {
                    genJob.Execute(paramenters);
                }
            }
        }

        /// <summary>
        /// Commits job list. Invokes Commit method for all the jobs in the job list.
        /// </summary>
        /// <param name="parameters">Commit related parameters</param>
        public virtual void Commit(params object[] parameters)
        {
            // Commit follows the same order and skipping rule as Execute.
            foreach (var job in this.JobList)
            {
                var genJob = job as IGenericJob;
                if (genJob != null)
                {
                    genJob.Commit(parameters);
                }
            }
        }

        /// <summary>
        /// notifies error to the product and sets the error message to appropriate variables
        /// </summary>
        /// <param name="errorMsg">Error message</param>
        /// <param name="componentType">Job name</param>
        /// <param name="itemName">item being operated when the error occurred</param>
        /// <param name="errorCode">Error code as specified in exceptions doc</param>
        /// <param name="sender">The caller of this method</param>
        /// <param name="cts">Cancellation token source, to cancel the job in the event of failure</param>
        protected virtual ErrorResponse NotifyError(string errorMsg, string componentType, string itemName, string errorCode, string sender, CancellationTokenSource cts)
        {
            // This overload lets the user continue and builds the user message from the item type
            // name.
            try
            {
                string messageToUser = NotificationHelper.GetItemTypeName(componentType);
                return NotifyError(errorMsg, componentType, itemName, errorCode, sender, true, messageToUser, cts);
            }
            catch (UserCannotContiueOnError ext)
            {
                throw ext;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// notifies error to the product and sets the error message to object passed as the first argument and these objects
        /// are passed to the client where the implementation of the UI thread decides to block the UI
        /// and notifies the end user based on certain criteria
        /// </summary>
        /// <param name="errorMsg">Error message</param>
        /// <param name="componentType">Job name</param>
        /// <param name="itemName">item being operated when the error occurred</param>
        /// <param name="errorCode">Error code as specified in exceptions doc</param>
        /// <param name="sender">The caller of this method</param>
        /// <param name="cts">Cancellation token source, to cancel the job in the event of failure</param>
        protected virtual ErrorResponse NotifyError(string errorMsg, string componentType, string itemName, string errorCode, string sender, bool canUserContinue, string messageToUser, CancellationTokenSource cts)
        {
            // Every notified error is logged as critical before the user is asked.
            Log log = new Log()
            {
                ComponentType = componentType,
                DateTime = System.DateTime.Now,
                ItemName = itemName,
                LogType = LogType.ERROR,
                Message = errorMsg,
                Module = Framework.SharedTypes.Enums.Module.Job,
                SenderName = sender,
                Severity = LogSeverity.CRITICAL,
                LogCode = errorCode,
            };

            Logger.Instance.Write(log);

            ErrorResponse answer;
            // The shared status object must be filled in before the notification, because the
            // receiver reads it from there.
            lock (NotificationHelper.status_lock)
            {
            StatusCallbackMessage.Instance.CallbackStutus = CallbackStatus.Error;
            StatusCallbackMessage.Instance.SetErrorMessage(log);
            StatusCallbackMessage.Instance.ErrorStatusMessageObj.CanUserContinue = canUserContinue;
            StatusCallbackMessage.Instance.ErrorStatusMessageObj.MsgToUser = messageToUser;
            // The component type fills the {0} slot of the localized skip-all text.
            StatusCallbackMessage.Instance.ErrorStatusMessageObj.SkipMessage = string.Format(ResXLocalization.GetString("TEXT_SKIPALL_REMAINING"), componentType);

            // The receiver's reply ends up in NotificationHelper._errorResponse, which the next
            // lines read.
            NotificationHelper.CheckReceiveUserResoponse(Messenger.Default.Notify<StatusCallbackMessageBase>(StatusCallbackMessage.Instance));
            answer = NotificationHelper._errorResponse;
            }

            // The cancel status is set before Cancel so token observers can tell a user cancel
            // apart. cts must not be null on this path.
            if (answer == ErrorResponse.Cancel)
            {
                CancellationTokenExt.SetCancelStatus(cts.Token, CancellationStatus.CancelByUser);
                cts.Cancel();
            }
            return answer;
        }

        /// <summary>
        /// Stores the disk space consumption per job in the private object ComponentJobDiskConsumption
        /// </summary>
        /// <param name="jobDiskSpaceInfo">Stores job disk usage information comprising operation type, time and bytes</param>
        protected virtual void StoreDiskConsumptionInfoForJob(JobDiskSpaceInfo jobDiskSpaceInfo)
        {
            // Adds each job's bytes to a running total. For example, a total of 10000 plus a 2500
            // byte job gives 12500.
            ProductDiskSpaceInfo productDiskSpaceInfo = DiskSpaceManagementCore.Instance.ProductDiskSpaceInfo;
            productDiskSpaceInfo.TotalSize = productDiskSpaceInfo.TotalSize + jobDiskSpaceInfo.DiskConsumptionInBytes; 
            productDiskSpaceInfo.JobDiskSpaceInfos.Add(jobDiskSpaceInfo);
        }

        /// <summary>
        /// Checks if archive is loaded
        /// </summary>
        /// <returns>returns a boolean indicating the success of the operation</returns>
        public bool IsArchiveLoaded()
        {
            return ZipHelper.Instance.IsArchiveLoaded;
        }

        /// <summary>
        /// Gets the product configuration reference using the product configuration path
        /// </summary>
        /// <returns>returns a ProductConfiguration reference</returns>
        public ComponentCollection<Component> GetComponentCollection(ConfigurationManagerOperation operationType, string installedCYMEVIAVersion)
        {
            // Deserialize throws InvalidOperationException on malformed XML. The null check covers
            // a root that does not cast to Operations.
            XmlSerializer deserializer = new XmlSerializer(typeof(Operations));
            string configFile = FilePathResolver.GetFilePath(JobFileType.ProductConfigurationFile);
            Operations operations = deserializer.Deserialize(new StreamReader(configFile)) as Operations;
            if (operations == null)
            {
                throw new InvalidOperationException(string.Format("Failed to deserialize {0}", configFile));
            }

            Operation operation = null;
            // Each operation type matches on different version fields. Any other type leaves
            // operation null. SingleOrDefault throws when more than one entry matches.
            switch (operationType)
            {
                case ConfigurationManagerOperation.MultiReleaseArchiveCreation:
                    {
                        // The archive's version is the source and the installed version is the
                        // target.
                        var projectInfo = GetVersionInfo();
                        operation = operations.OperationCollection.SingleOrDefault(oper => oper.Type == operationType &&
                              oper.SourceVersion == projectInfo.SourceVersion &&
                              oper.TargetVersion == projectInfo.TargetVersion);
                        break;
                    }
                case ConfigurationManagerOperation.Deploy:
                    // Deploy matches on type alone, so exactly one Deploy entry is expected.
                    operation = operations.OperationCollection.SingleOrDefault(oper => oper.Type == operationType);
                    break;
                // Both cases match the installed version as the source version.
                case ConfigurationManagerOperation.Apply:
                case ConfigurationManagerOperation.SingleCYMEVIAArchiveCreation:
                    operation = operations.OperationCollection.SingleOrDefault(oper => oper.Type == operationType &&
                                                                  oper.SourceVersion == installedCYMEVIAVersion);
                    break;
            }

            // No match gives an empty collection instead of an error.
            if (operation == null)
            {
                return new ComponentCollection<Component>();
            }
            else
            {
                // Cast throws InvalidCastException if any stored element is not a Component.
                return new ComponentCollection<Component>(operation.ComponentCollection.Components.Cast<Component>());
            }
        }

        /// <summary>
        /// Gets the version information from the loaded archive and the installed cymevia version
        /// </summary>
        /// <returns>returns version infromation containing both source version and target version</returns>
        public ProductVersionInfo GetVersionInfo()
        {
            // The source version is built from the archive's release and service pack. The target
            // version is the installed version.
            return new ProductVersionInfo
            {
                SourceVersion = ProductIdentifier.GetVersionString(EnterpriseUtilities.ArchiveProductRelease, EnterpriseUtilities.ArchiveProductServicePack),
                TargetVersion = EnterpriseUtilities.GetInstalledCymeviaVersionString()
            };
        }

        /// <summary>
        /// Checks if the job is present in the list of skipped jobs and based on that
        /// the flag is set indicating the job must be skipped or processed
        /// </summary>
        /// <param name="jobName">Name of the job passed</param>
        /// <param name="componentCollection">Component collection</param>
        /// <returns>returns whether job is to be skipped or processed</returns>
        protected bool IsJobSkipped(string jobName, ComponentCollection<Component> componentCollection)
        {
            // Any matching UI component that passes the flag test marks the job skipped, and a
            // later match never clears it.
            bool isJobSkipped = false;
            foreach (var component in componentCollection.Components)
            {
                if (component.Type == jobName)
                {
                    UIComponent uiComponent = component as UIComponent;
                    if (uiComponent != null && uiComponent.OperationType.HasFlag(Framework.SharedTypes.Enums.OperationType.None))
                    {
                        isJobSkipped = true;
                    }
                }
            }
            return isJobSkipped;
        }

        /// <summary>
        /// Gets the source version
        /// </summary>
        public string SourceVersion { get; set; }

        /// <summary>
        /// Gets the target version
        /// </summary>
        public string TargetVersion { get; set; }
    }
}
