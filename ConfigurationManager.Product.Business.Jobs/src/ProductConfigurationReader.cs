/*
 * Runs a product's job list in two passes. Execute reads configuration from the system into a
 * shared component collection, and Commit saves the selected components into an archive after a
 * disk-space check. In both passes each job is dispatched by interface (IReaderJob or IGenericJob)
 * and gets start and end log lines and a Reading status. A finally block then reports Completed or
 * Cancelled, and a ladder of catch blocks decides whether to skip the job, cancel all remaining
 * work, or rethrow. Cancellation is checked only between jobs, so a cancel raised inside a catch
 * block stops the loop at the next job boundary. Commit publishes the archive path on the
 * ZipHelper singleton for the duration of the save, and Execute resets those paths before reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Product.Business.Jobs.Exceptions;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using ConfigurationManager.Product.Business.Jobs.Interfaces;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Product.Business.Jobs.Utilities;

namespace ConfigurationManager.Product.Business.Jobs
{
    /// <summary>
    /// Product configuration reader. Contains the logic to collect attachment(s) used by Product.
    /// </summary>
    public class ProductConfigurationReader : ProductConfigurationBase, IProductReader
    {
        /// <summary>
        /// Constructor to initialize the product name.
        /// </summary>
        public ProductConfigurationReader(string productNameSpace, string productName, IList<IJob> jobList,
            string sourceVersion,
            string targetVersion) : base(productNameSpace, productName, jobList,
                sourceVersion,
                targetVersion)
        {
        }

        /// <summary>
        /// Saves Product configurations and attachments to the archive.
        /// </summary>
        /// <param name="archiveFilePath">Path of the MU archive to read/store. This is used to set in ZipHelper.ExtractedArchivePath
        /// used by jobs that store attachments / databases in folders/db with same name as the MU archive.
        /// </param>
        /// <param name="components">Selected sub-components to save.</param>
        /// <param name="cts">CancellationTokenSource for stop button click.</param>
        public void Commit(string archiveFilePath, ComponentCollection<Component> components, CancellationTokenSource cts)
        {
            NotificationHelper.WriteToLog(
                string.Format(
                    ResXLocalization.GetString("LOG_SAVE_TO_ARCHIVE_INIT"),
                    JobList.Count()), ComponentType.SaveToArchive, string.Empty, string.Empty, string.Empty,
                LogType.UserActionLogs);

            // Set on the shared ZipHelper singleton before the disk check. It stays set if the
            // check fails and returns early, and it is cleared only when the loop finishes without
            // throwing.
            ZipHelper.Instance.ExtractedArchivePath = archiveFilePath;

            // A failed disk check only tags the token's status as CancelledOnError and returns.
            // Cancel is not called, so no job runs but the source is not put into the cancelled
            // state.
            if (!ValidateDiskSpaceAvailibilityRules(archiveFilePath, components))
            {
                cts.Token.SetCancelStatus(CancellationStatus.CancelledOnError);
                return;
            }

            // Same reference as components, so every job receives the full selection rather than a
            // per-job subset.
            var jobComponents = components;
            foreach (var job in JobList)
            {
                // Stays false on every catch path and on a skip, so the finally block reports
                // Cancelled. It becomes true only after the end-of-commit log line.
                var completedProperly = false;
                try
                {
                    // The continue runs inside try, so finally still fires and a skipped job is
                    // reported as Cancelled without ever being shown as Reading. It also jumps
                    // past the cancellation check at the bottom of the loop.
                    if (IsJobSkipped(job.Name, components))
                        continue;

                    NotificationHelper.NotifyStatus(job.Name, JobState.Reading);

                    NotificationHelper.WriteToLog(
                        string.Format(
                            ResXLocalization.GetString("LOG_COMMIT_CONFIG_STARTED"), job.Name),
                        job.Name, string.Empty, string.Empty, string.Empty, LogType.UserActionLogs);

                    // IReaderJob is tested first, so a job implementing both interfaces uses
                    // Commit. A job implementing neither runs nothing here but is still logged and
                    // reported Completed.
                    if (job is IReaderJob)
                        ((IReaderJob)job).Commit(jobComponents, archiveFilePath, cts);
                    else if (job is IGenericJob)
                        ((IGenericJob)job).Execute(jobComponents, archiveFilePath, ConfigurationManagerOperation.Read, cts);

                    NotificationHelper.WriteToLog(
                        string.Format(
                            ResXLocalization.GetString("LOG_COMMIT_CONFIG_ENDED"), job.Name),
                        job.Name, string.Empty, string.Empty, string.Empty, LogType.UserActionLogs);

                    completedProperly = true;
                }
                catch (JobSkippedOnError)
                {
                    // A skipped-on-error job is only logged. Its status becomes Cancelled and the
                    // loop moves on to the next job.
                    NotificationHelper.WriteToLog(
                        string.Format(
                            ResXLocalization.GetString("LOG_COMMIT_CONFIG_SKIPPED"), job.Name),
                        job.Name, string.Empty, string.Empty, string.Empty, LogType.UserActionLogs);
                }
                catch (JobCancelledOnError)
                {
                    NotificationHelper.WriteToLog(
                        string.Format(
                            ResXLocalization.GetString("LOG_JOB_CANCELLED_DUE_TO_ERROR"),
                            job.Name),
                        job.Name, string.Empty, string.Empty, string.Empty, LogType.UserActionLogs);
                    // The status is recorded before Cancel fires. The check at the end of this
                    // iteration then throws OperationCanceledException out of Commit, and no later
                    // job runs.
                    cts.Token.SetCancelStatus(CancellationStatus.CancelledOnError);
                    cts.Cancel();
                }
                catch (OperationCanceledException operationCanceledException)
                {
                    NotificationHelper.WriteToLog(
                        string.Format(
                            ResXLocalization.GetString(
                                "LOG_JOB_CANCELLED_BY_USER"),
                            job.Name), job.Name, string.Empty,
                        string.Empty, string.Empty, LogType.UserActionLogs);

                    // A user cancel leaves Commit after finally marks the job Cancelled. The
                    // archive path set above is not cleared on this route.
                    throw operationCanceledException;
                }
                catch (UserCannotContiueOnError ex)
                {
                    NotificationHelper.WriteToLog(
                        string.Format(
                            ResXLocalization.GetString(
                                "LOG_USER_CANNOT_CONTINUE"),
                            job.Name), job.Name, string.Empty,
                        string.Empty, string.Empty, LogType.UserActionLogs);

                    // Propagates out of Commit like a user cancel, after finally has marked the
                    // job Cancelled.
                    throw ex;
                }
                catch (PathTooLongException ex)
                {
                    // This must precede the IOException catch because PathTooLongException derives
                    // from IOException. It is the only branch that passes a localized path-length
                    // message to NotifyError.
                    NotifyError(ex.Message, job.Name,
                        ResXLocalization.GetString("EXCEPT_PATHTOOLONGEXCEPTION"),
                        Constants.UNHANDLED_EXCEPTION, job.Name,
                        false,
                        ResXLocalization.GetString("EXCEPT_USERCANTCONTINUE"),
                        cts);
                }
                catch (IOException ex)
                {
                    // Other I/O failures reach the same NotifyError overload as a path-too-long
                    // error, but with no specific message text.
                    NotifyError(ex.Message, job.Name, string.Empty,
                        Constants.UNHANDLED_EXCEPTION, job.Name,
                        false,
                        ResXLocalization.GetString("EXCEPT_USERCANTCONTINUE"),
                        cts);
                }
                catch (Exception ex)
                {
                    // Logs the job name, message, stack trace and, when present, the inner
                    // message. The shorter NotifyError overload then receives cts, so any cancel
                    // it requests is caught by the check below.
                    NotificationHelper.WriteToLog(
                        string.Format(
                            ResXLocalization.GetString("LOG_EXCEPTION_ON_COMMIT"),
                            job.Name), job.Name, string.Empty,
                        string.Empty, string.Empty, LogType.UserActionLogs);
                    NotificationHelper.WriteToLog(
                        string.Format(ResXLocalization.GetString("LOG_EXCEPTION_MESSAGE"),
                            ex.Message),
                        job.Name, string.Empty, string.Empty, string.Empty,
                        LogType.UserActionLogs);
                    NotificationHelper.WriteToLog(
                        string.Format(
                            ResXLocalization.GetString("LOG_EXCEPTION_CALLSTACK"),
                            ex.StackTrace),
                        job.Name, string.Empty, string.Empty, string.Empty,
                        LogType.UserActionLogs);
                    if (ex.InnerException != null)
                        NotificationHelper.WriteToLog(
                            string.Format(
                                ResXLocalization.GetString(
                                    "LOG_INNER_EXCEPTION_MESSAGE"),
                                ex.InnerException.Message),
                            job.Name, string.Empty, string.Empty, string.Empty, LogType.UserActionLogs);
                    NotifyError(ex.Message, job.Name, string.Empty,
                        Constants.UNHANDLED_EXCEPTION, job.Name, cts);
                }
                finally
                {
                    // Runs on every route out of the try, including continue and rethrow, so each
                    // attempted job ends with exactly one final status.
                    if (!completedProperly)
                        NotificationHelper.NotifyStatus(job.Name, JobState.Cancelled);
                    else
                        NotificationHelper.NotifyStatus(job.Name, JobState.Completed);
                }

                // Turns a cancel requested by the user or by a catch block above into an
                // OperationCanceledException between jobs.
                cts.Token.ThrowIfCancellationRequested();
            }

            NotificationHelper
                .WriteToLog(
                    string.Format(
                        ResXLocalization.GetString("LOG_SAVE_TO_ARCHIVE_FINISHED"),
                        JobList.Count()), ComponentType.SaveToArchive, string.Empty, string.Empty, string.Empty,
                    LogType.UserActionLogs);
            // Reached only when all jobs finish without an exception escaping the loop.
            ZipHelper.Instance.ExtractedArchivePath = string.Empty;
        }

        /// <summary>
        /// Reads the configuration of all jobs from the system.
        /// </summary>
        /// <param name="configItems">This will filled with Attachments and DBObjects</param>
        /// <param name="cts">CancellationTokenSource for stop button click.</param>
        public void Execute(ComponentCollection<Component> configItems, CancellationTokenSource cts)
        {
            NotificationHelper.WriteToLog(
                string.Format(
                    ResXLocalization.GetString("LOG_READ_FROM_SYSTEM_STARTED"), 
                    JobList.Count()),
                ComponentType.ReadFromSystem,
                string.Empty, string.Empty, string.Empty, LogType.UserActionLogs);

            // Reset before any reader runs, so archive paths left in the shared ZipHelper
            // singleton are not seen while reading from the system.
            ZipHelper.Instance.ResetArchivePaths();

            foreach (var job in JobList)
            {
                var completedProperly = false;
                // Reading is reported before the job type is checked.
                NotificationHelper.NotifyStatus(job.Name, JobState.Reading);
                // Jobs that are neither IReaderJob nor IGenericJob take the continue below, which
                // sits outside try. Their status therefore stays at Reading, and the cancellation
                // check for that iteration is skipped.
                var generic = false;
                if (job is IReaderJob)
                    generic = false;
                else if (job is IGenericJob)
                    generic = true;
                else
                {
                    NotificationHelper.WriteToLog(
                        string.Format(ResXLocalization.GetString("LOG_READING_CONFIG_SKIPPED"),
                            job.Name),
                        job.Name, string.Empty, string.Empty, string.Empty, LogType.UserActionLogs);
                    continue;
                }

                try
                {
                    NotificationHelper
                        .WriteToLog(
                            string.Format(
                                ResXLocalization.GetString("LOG_READING_CONFIG_STARTED"),
                                job.Name),
                            job.Name, string.Empty, string.Empty, string.Empty,
                            LogType.UserActionLogs);

                    // Calls go through dynamic, so the method is bound at runtime. A job lacking a
                    // matching overload throws a binder exception, which the general catch
                    // handles. Generic jobs get an empty archive path and
                    // ConfigurationManagerOperation.Write here, whereas Commit passes Read.
                    if (generic)
                        ((dynamic)job).Execute(configItems, string.Empty,
                            ConfigurationManagerOperation.Write, cts);
                    else
                    {
                        ((dynamic)job).Execute(configItems, cts);
                        // Only reader jobs report disk consumption, and they are asked after
                        // Execute has filled configItems. The figure is handed to the base class
                        // to store per job.
                        var tempsize = ((dynamic)job).GetDiskSpaceConsumption(configItems);
                        StoreDiskConsumptionInfoForJob(tempsize);
                    }

                    NotificationHelper
                        .WriteToLog(
                            string.Format(ResXLocalization.GetString("LOG_READING_CONFIG_ENDED"),
                                job.Name),
                            job.Name, string.Empty, string.Empty, string.Empty,
                            LogType.UserActionLogs);
                    // Set only after the reader and any disk-consumption step succeed. A failure
                    // in GetDiskSpaceConsumption therefore still reports the job as Cancelled.
                    completedProperly = true;
                }
                catch (JobSkippedOnError)
                {
                    // Logged only. The job's status becomes Cancelled and reading continues with
                    // the next job.
                    NotificationHelper
                        .WriteToLog(
                            string.Format(ResXLocalization.GetString("LOG_READING_CONFIG_SKIPPED"),
                                job.Name), job.Name, string.Empty,
                            string.Empty, string.Empty, LogType.UserActionLogs);
                }
                catch (JobCancelledOnError)
                {
                    NotificationHelper
                        .WriteToLog(
                            string.Format(
                                ResXLocalization.GetString("LOG_CANCELLED_DUE_TO_ERROR_READING"),
                                job.Name),
                            job.Name, string.Empty, string.Empty, string.Empty, LogType.UserActionLogs);
                    // Same pattern as in Commit: the status is recorded first, then the token is
                    // cancelled. The check at the end of this iteration throws, so later readers
                    // never run.
                    cts.Token.SetCancelStatus(CancellationStatus.CancelledOnError);
                    cts.Cancel();
                }
                catch (UserCannotContiueOnError ex)
                {
                    NotificationHelper
                        .WriteToLog(
                            string.Format(
                                ResXLocalization.GetString(
                                    "LOG_USER_CANNOT_CONTINUE_READING"),
                                job.Name), job.Name, string.Empty,
                            string.Empty, string.Empty, LogType.UserActionLogs);
                    // Rethrown after logging. The finally block still marks the job Cancelled
                    // before the exception leaves Execute.
                    throw ex;
                }
                catch (OperationCanceledException operationCanceledException)
                {
                    NotificationHelper
                        .WriteToLog(
                            string.Format(
                                ResXLocalization.GetString(
                                    "LOG_JOB_CANCELLED_BY_USER_READING"),
                                job.Name), job.Name, string.Empty,
                            string.Empty, string.Empty, LogType.UserActionLogs);
                    // Propagates a user stop out of Execute after the finally block reports
                    // Cancelled.
                    throw operationCanceledException;
                }
                catch (Exception ex)
                {
                    // Logs the job name, message, stack trace and, when present, the inner
                    // message, using the reading-specific resource keys. NotifyError then decides,
                    // through cts, whether the loop check below stops the run.
                    NotificationHelper
                        .WriteToLog(
                            string.Format(ResXLocalization.GetString("LOG_EXCEPTION_ON_READING"),
                                job.Name), job.Name, string.Empty,
                            string.Empty, string.Empty, LogType.UserActionLogs);
                    NotificationHelper
                        .WriteToLog(
                            string.Format(
                                ResXLocalization.GetString("LOG_EXCEPTION_MESSAGE_READING"),
                                ex.Message), job.Name, string.Empty, string.Empty, string.Empty,
                            LogType.UserActionLogs);
                    NotificationHelper
                        .WriteToLog(
                            string.Format(
                                ResXLocalization.GetString("LOG_EXCEPTION_CALLSTACK_READING"),
                                ex.StackTrace), job.Name, string.Empty, string.Empty,
                            string.Empty, LogType.UserActionLogs);
                    if (ex.InnerException != null)
                        NotificationHelper
                            .WriteToLog(
                                string.Format(
                                    ResXLocalization.GetString("LOG_INNER_EXCEPTION_READING"),
                                    ex.InnerException.Message), job.Name, string.Empty, string.Empty,
                                string.Empty,
                                LogType.UserActionLogs);
                    NotifyError(ex.Message, job.Name, string.Empty,
                        Constants.UNHANDLED_EXCEPTION, job.Name, cts);
                }
                finally
                {
                    if (!completedProperly)
                        NotificationHelper.NotifyStatus(job.Name, JobState.Cancelled);
                    else
                        NotificationHelper.NotifyStatus(job.Name, JobState.Completed);
                }

                // Same between-job cancellation point as in Commit. Any cancel requested in this
                // iteration surfaces here as OperationCanceledException.
                cts.Token.ThrowIfCancellationRequested();
            }

            NotificationHelper.WriteToLog(
                string.Format(
                    ResXLocalization.GetString("LOG_READ_FROM_SYSTEM_COMPLETED"), 
                    JobList.Count()),
                ComponentType.ReadFromSystem,
                string.Empty, string.Empty, string.Empty, LogType.UserActionLogs);
        }

        /// <summary>
        /// Both sizes come back from the messenger as object and are unboxed to long. A null or
        /// non-long reply throws rather than yielding zero. Calculate combines them for the archive
        /// path under IntendedOperation.Translation and returns a message. That message is sent
        /// back through the messenger, and the reply, unboxed to bool, is the verdict: false makes
        /// Commit stop before any job.
        /// </summary>
        private bool ValidateDiskSpaceAvailibilityRules(string archiveFilePath,
            ComponentCollection<Component> components)
        {
            // Total attachment size, requested with no payload, so it does not depend on which
            // components are selected.
            var attachmentSpaceConsumption = (long)Messenger.Default.Notify(SharedMessageTypes.GetAllAttachmentSize, null);
            var cymeviaModule = DiskSpaceManagementCore.Instance;
            // Database consumption is requested for the selected components only.
            var diskConsumption =
                (long)Messenger.Default.Notify(SharedMessageTypes.GetDiskConsumptionInBytesForDatabasesToBeSaved,
                    components);
            var diskSpaceMessage = cymeviaModule.Calculate(archiveFilePath, IntendedOperation.Translation,
                attachmentSpaceConsumption, diskConsumption);
            return (bool)Messenger.Default.Notify(diskSpaceMessage);
        }
    }
}
