/*
 * Runs a product's job list in two directions against a shared archive. Commit writes
 * configuration to the system: it can check disk space first, writes a JSON trace file into the
 * migration folder except on uninstall, then hands each job the extracted archive path and the
 * component collection. Execute loads from the archive: it clears shared archive state and passes
 * each job the archive file path. Both loops pick a job's call by the interface it implements, log
 * each outcome and report it per job, and check the token after each job. State is shared through
 * the ZipHelper singleton and static helper properties, so the paths must be reset and assigned
 * before any job runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Product.Business.Jobs.Exceptions;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using ConfigurationManager.Product.Business.Jobs.Interfaces;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using ConfigurationManager.Product.Business.Jobs.UpgradeHelpers;
using Newtonsoft.Json;
using ConfigurationModel = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Product.Business.Jobs
{
	/// <summary>
    /// Specific implementation of IProductWriter for a product
    /// </summary>
    public class ProductConfigurationWriter : ProductConfigurationBase, IProductWriter
    {
        /// <summary>
		/// 
		/// </summary>
		/// <param name="productNameSpace"></param>
		/// <param name="productName"></param>
		/// <param name="jobList"></param>
		/// <param name="sourceVersion"></param>
		/// <param name="targetVersion"></param>
		public ProductConfigurationWriter(string productNameSpace,
			string productName,
			IList<IJob> jobList,
			string sourceVersion,
			string targetVersion)
			: base(productNameSpace, productName, jobList, sourceVersion, targetVersion)
		{
		}

        /// <summary>
		/// 
		/// </summary>
		/// <param name="archiveFilePath"></param>
		/// <param name="componentCollection"></param>
		/// <param name="checkDiskSpace"></param>
		/// <param name="cts"></param>
		/// <param name="operationType"></param>
		public void Commit(string archiveFilePath, ConfigurationModel.ComponentCollection<ConfigurationModel.Component> componentCollection, bool checkDiskSpace, CancellationTokenSource cts, ConfigurationManagerUseCases operationType)
		{
			// The count in the start message is the total number of jobs, including any that are
			// later skipped.
			NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_WRITE_TO_SYSTEM_STARTED"), JobList.Count()), ComponentType.WriteToSystem,
				string.Empty, string.Empty, string.Empty, LogType.Info);

			// When the disk check fails, the token is tagged UserCancelled and cancelled, and the
			// method returns without throwing or running any job; callers must inspect the token
			// to notice this.
			if (checkDiskSpace)
			{
				// The disk checked is the install root returned by EnterpriseUtilities.
				if (!ValidateDiskSpaceAvailibilityRules(EnterpriseUtilities.GetInstallRoot()))
				{
					cts.Token.SetCancelStatus(CancellationStatus.UserCancelled);
					cts.Cancel();
					return;
				}
			}

			//for uninstall components are fetched from installation folder as installer doesn't move components archive to installation folder
			if(operationType != ConfigurationManagerUseCases.Uninstall)
			{
				// Components read here come from the archive file and are used only for the trace
				// file; jobs receive the componentCollection argument instead.
				var jsonComponents = ComponentCollectionHelper.GetComponentCollectionFromArchive(archiveFilePath);
				//clean migration folder
				MigrationFilesHelper.ClearMigrationFolder();
				//write trace file
				this.WriteTraceFileToSystem(jsonComponents);
				// Resets the shared archive collection once the trace values have been taken from
				// jsonComponents.
				ComponentCollectionHelper.ArchiveComponentCollection = null;
			}

			// Paths are reset before the new archive path is assigned, so jobs read
			// ExtractedArchivePath for this archive and not for a previous one.
			ZipHelper.Instance.ResetArchivePaths();
			ZipHelper.Instance.ArchiveFilePath = archiveFilePath;

			foreach (var job in JobList)
			{
				// Starts as true so that any exception path leaves the job reported as failed by
				// the finally block; only a skip or a normal finish clears it.
				bool hasError = true;

				try
				{					

					// A skipped job is reported as succeeded, because the finally block still runs
					// on continue. The continue also bypasses the cancellation check at the end of
					// the loop body for that job.
					if (IsJobSkipped(job.Name, componentCollection))
					{
						hasError = false;
						continue;
					}

					NotificationHelper.NotifyStatus(job.Name, JobState.JobInProgress);

					// Tags the token as running a job, so a cancellation raised during the job can
					// be told apart from the UserCancelled tag set on errors.
					cts.Token.SetCancelStatus(CancellationStatus.RunningJob);

					// The variable is dynamic because it is reassigned to three interface types
					// whose Execute and Commit signatures differ; the member calls below are bound
					// at run time.
					dynamic jobToRun = job as IWriterJob;
					if (jobToRun == null)
					{
						jobToRun = job as IGenericJob;
						if (jobToRun != null)
						{
							NotificationHelper.WriteToLog(string.Format("{0} job started", jobToRun.Name), jobToRun.Name,
								string.Empty, string.Empty, string.Empty, LogType.Info);

							// Generic jobs get the extracted archive path and the Write operation,
							// in contrast to Execute below, which passes the archive file path and
							// Read.
							jobToRun.Execute(componentCollection, ZipHelper.Instance.ExtractedArchivePath, ConfigurationManagerOperation.Write, cts);
						}
						else
						{
							jobToRun = job as IReaderJob;
							if(jobToRun != null)
							{
								NotificationHelper.WriteToLog(string.Format("{0} job started", jobToRun.Name), jobToRun.Name,
									string.Empty, string.Empty, string.Empty, LogType.Info);

								// Reader jobs run with only the collection and token, even in this
								// write pass.
								jobToRun.Execute(componentCollection, cts);
							}
							else
								continue;
						}
					}
					else
					{
						NotificationHelper.WriteToLog(string.Format("{0} job started", jobToRun.Name), jobToRun.Name,
							string.Empty, string.Empty, string.Empty, LogType.Info);

						// The use case is set on the job before Commit, so the job can act
						// differently for uninstall.
						jobToRun.Operation = operationType;
						jobToRun.Commit(ZipHelper.Instance.ExtractedArchivePath, componentCollection, cts);
					}
					
					// This runs only when no exception was thrown, so the success log and the
					// cleared flag both mean the job returned normally.
					NotificationHelper.WriteToLog(string.Format("{0} job finished successfully", jobToRun.Name), jobToRun.Name,
						string.Empty, string.Empty, string.Empty, LogType.Info);

					hasError = false;
				}
				catch (JobSkippedOnError)
				{
					// A skipped-on-error job is logged, marked failed in finally, and the loop
					// moves on to the next job.
					NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_WRITE_TO_SYSTEM_SKIPPED"), job.Name),
						job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);
				}
				catch (JobCancelledOnError)
				{
					NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_JOB_CANCELLED_ERROR_WRITING"), job.Name),
						job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);

					// Cancelling here does not leave the loop at once: finally reports the job as
					// failed, then the check after the try throws OperationCanceledException out
					// of Commit.
					cts.Token.SetCancelStatus(CancellationStatus.UserCancelled);
					cts.Cancel();
				}
				catch (OperationCanceledException ex)
				{
					NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_JOB_CANCELLED_USER_WRITING"), job.Name),
						job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);

					// User cancellation is logged and rethrown, which ends the loop; finally still
					// marks this job as failed.
					throw ex;
				}
				catch (UserCannotContiueOnError ex)
				{
					// This error also stops the whole run after logging, unlike the catches below,
					// which let later jobs run.
					NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_USER_CANNOT_CONTINUE_WRITING"), job.Name),
						job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);

					throw ex;
				}
				catch (PathTooLongException ex)
				{
					NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_USER_CANNOT_CONTINUE_LONG_PATH"), job.Name),
							job.Name, string.Empty, string.Empty, string.Empty, LogType.Error);

					// Long-path failures are reported through the NotifyError overload that takes
					// the extra arguments, and the loop goes on unless that call cancels the
					// token.
					this.NotifyError(ex.Message, job.Name, string.Empty, Constants.UNHANDLED_EXCEPTION, job.Name, false, string.Empty, cts);
				}
				catch(FileCopyAggregateException ex)
				{
					NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_USER_CANNOT_CONTINUE_LONG_PATH"), job.Name),
							job.Name, string.Empty, string.Empty, string.Empty, LogType.Error);

					// Copy failures are reported and the loop continues with the next job.
					this.NotifyError(ex.Message, job.Name, string.Empty, Constants.UNHANDLED_EXCEPTION, job.Name, cts);
				}
				catch (Exception ex)
				{
					// Any other exception is logged in steps: job name, message, stack trace, and
					// inner message if there is one. It is then reported, and the loop continues
					// unless the token has been cancelled.
					NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_EXCEPTION_WRITING"), job.Name),
						job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);
					NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_EXCEPTION_MESSAGE_WRITING"), ex.Message),
						job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);
					NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_EXCEPTION_CALLSTACK_WRITING"), ex.StackTrace),
						job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);

					if (ex.InnerException != null)
					{
						NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_INNER_EXCEPTION_WRITING"), ex.InnerException.Message),
							job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);
					}

					this.NotifyError(ex.Message, job.Name, string.Empty, Constants.UNHANDLED_EXCEPTION, job.Name, cts);
				}
				finally
				{
					// Runs on every path, including continue and rethrow, so each job reached gets
					// a final status.
					if (hasError)
						NotificationHelper.NotifyStatus(job.Name, JobState.JobFailed);
					else
						NotificationHelper.NotifyStatus(job.Name, JobState.JobSucceeded);
				}

				// This check is the only place the loop observes cancellation between jobs,
				// including cancellations made by the catch blocks above or by NotifyError.
				cts.Token.ThrowIfCancellationRequested();
			}

			NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_WRITE_TO_SYSTEM_FINISHED"), JobList.Count()), ComponentType.WriteToSystem,
				string.Empty, string.Empty, string.Empty, LogType.Info);
		}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="archiveFilePath"></param>
        /// <param name="componentCollection"></param>
        /// <param name="cts"></param>
        public void Execute(string archiveFilePath, ConfigurationModel.ComponentCollection<ConfigurationModel.Component> componentCollection, CancellationTokenSource cts)
        {
            // Starts the load-from-archive pass; the message counts every job in the list.
            NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_LOAD_FROM_ARCHIVE_STARTED"), JobList.Count()), ComponentType.LoadFromArchive,
                string.Empty, string.Empty, string.Empty, LogType.Info);
            
			// Setting this value to archive path and Work Tool will be able to read the values from Archive at UI screen. 

			ZipHelper.Instance.ResetArchivePaths();
			// Jobs here get the archive file path directly, but the singleton is still pointed at
			// it so that other readers of ZipHelper see this archive.
			ZipHelper.Instance.ArchiveFilePath = archiveFilePath;
			// Both shared archive values are reset before any job runs, so data from an earlier
			// archive is not reused during this load.
			ComponentCollectionHelper.ArchiveComponentCollection = null;

			EnterpriseUtilities.ArchiveProductRelease = string.Empty;

            foreach (var job in JobList)
            {
				bool hasError = true;

				// Unlike Commit, the in-progress status is sent before the try block, and no skip
				// check is made for any job.
				NotificationHelper.NotifyStatus(job.Name, JobState.JobInProgress);

                try
                {
                    var jsonComponent = componentCollection.Components.FirstOrDefault(c => c.Type.Equals(job.Name));

                    cts.Token.SetCancelStatus(CancellationStatus.RunningJob);

                    var writerJob = job as IWriterJob;
                    if (writerJob != null)
                    {
                        // Writer jobs take part in loading through their Execute method, with the
                        // archive file path rather than an extracted folder.
                        writerJob.Execute(archiveFilePath, componentCollection, cts);
                    }
                    else
                    {
                        var genericJob = job as IGenericJob;
                        if (genericJob != null)
                        {
                            // Generic jobs receive their arguments packed into one object array in
                            // this fixed order: collection, archive path, Read operation, token.
                            genericJob.Execute(new object[] { componentCollection, archiveFilePath, ConfigurationManagerOperation.Read, cts });
                        }
                        else
                            continue;
                    }

					// Clearing the flag last means any exception thrown by Execute leaves the job
					// marked as failed.
					hasError = false;
				}
                catch (JobSkippedOnError)
                {
                    NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_LOAD_FROM_ARCHIVE_SKIPPED"), job.Name),
                        job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);
                }
                catch (JobCancelledOnError)
                {
                    NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_JOB_CANCELLED_ERROR_LOADING"), job.Name),
                        job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);
                    // As in Commit, the cancellation takes effect through the check after finally,
                    // which throws out of Execute.
                    cts.Token.SetCancelStatus(CancellationStatus.UserCancelled);
                    cts.Cancel();
                }
                catch (OperationCanceledException ex)
                {
                    NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_JOB_CANCELLED_USER_WRITING"), job.Name),
                        job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);
					// Cancellation is logged with the same message key as the write pass and then
					// rethrown.
					throw ex;
				}
                catch (UserCannotContiueOnError ex)
                {
                    NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_USER_CANNOT_CONTINUE_WRITING"), job.Name),
                        job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);
					// Rethrown after logging, which stops loading any further jobs.
					throw ex;
				}
				catch (PathTooLongException ex)
				{
					NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_USER_CANNOT_CONTINUE_LONG_PATH"), job.Name),
							job.Name, string.Empty, string.Empty, string.Empty, LogType.Error);

					// Unlike the Commit path, the exception message is passed as the last string
					// argument to NotifyError.
					this.NotifyError(ex.Message, job.Name, string.Empty, Constants.UNHANDLED_EXCEPTION, job.Name, false, ex.Message, cts);					
				}
				catch (Exception ex)
                {
                    // Unexpected failures are logged and reported, and loading goes on with the
                    // next job unless the token was cancelled.
                    NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_EXCEPTION_WRITING"), job.Name),
                        job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);
                    NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_EXCEPTION_MESSAGE_WRITING"), ex.Message),
                        job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);
                    NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_EXCEPTION_CALLSTACK_WRITING"), ex.StackTrace),
                        job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);

                    if (ex.InnerException != null)
                    {
                        NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_INNER_EXCEPTION_WRITING"), ex.InnerException.Message),
                            job.Name, string.Empty, string.Empty, string.Empty, LogType.Info);
                    }

                    this.NotifyError(ex.Message, job.Name, string.Empty, Constants.UNHANDLED_EXCEPTION, job.Name, cts);
                }
				finally
				{
					// Each job gets exactly one final status, whether it finished, failed or was
					// rethrown.
					if (hasError)
						NotificationHelper.NotifyStatus(job.Name, JobState.JobFailed);
					else
						NotificationHelper.NotifyStatus(job.Name, JobState.JobSucceeded);
				}

				// Observes cancellation requested by a catch block or by NotifyError before the
				// next job starts.
				cts.Token.ThrowIfCancellationRequested();
            }

            // The end message again reports the total job count, not the number that succeeded.
            NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_LOAD_FROM_ARCHIVE_ENDED"), JobList.Count()), ComponentType.LoadFromArchive,
                string.Empty, string.Empty, string.Empty, LogType.Info);
        }

        #region private meths

        /// <summary>
        /// Returns whether the disk-space rules allow the restore to proceed. Both byte totals come
        /// from Messenger requests and are unboxed to long, so each request must return a boxed
        /// long.
        /// </summary>
        private bool ValidateDiskSpaceAvailibilityRules(string diskThatgetImpactedByWTS)
		{
			// Size of all attachment files as reported by whichever handler answers the request.
			var sizeOfAttachmentFiles = (long)Messenger.Default.Notify(
							SharedMessageTypes.GetAllAttachmentSize, null);

			var diskSpaceManagementCore = DiskSpaceManagementCore.Instance;

			// Bytes needed for the databases to be restored, which is added to the estimate as a
			// separate input.
			var totalBytesUsedByDatabaseRestore = (long)Messenger.Default.Notify(
				SharedMessageTypes.GetDiskConsumptionInBytesForDatabasesToBeSaved, null);

			// Combines the archive path, the intended operation, both byte totals, the target disk
			// and the source and target versions into one message.
			var diskspaceMessage = diskSpaceManagementCore.Calculate(
												ZipHelper.Instance.ArchiveFilePath,
												IntendedOperation.RestoreComponentConfiguration,
												sizeOfAttachmentFiles,
												totalBytesUsedByDatabaseRestore,
												diskThatgetImpactedByWTS, 
												SourceVersion, TargetVersion);

			// The verdict comes from whatever handler receives the calculated message, which must
			// return a boxed bool.
			return (bool)Messenger.Default.Notify(diskspaceMessage);
		}

		// <summary>
		// This method writes Trace file in Zip archive root folder.
		// Java based Migration Assessment team need this file as they are  writing rules for this file,
		// WorkTool Architects decided to trace key information like version at targetmachine, version of tool in current WorkTool Folder and version of tool used to create ZIP
		// Trace information will later be used filling assessment report.
		// </summary>

		private void WriteTraceFileToSystem(ConfigurationModel.ComponentCollection<ConfigurationModel.Component> jsonComponents)
		{
			//create JSON Object
			var traceObj = new TraceValues()
			{
				MigrationDate = DateTime.Now.ToString("O"),
				WriteToolVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion,
				WriteToolFileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion
			};

			// fill archive path, date
			var archiveInfo = ComponentCollectionHelper.GetRequiredConfigItem(jsonComponents, "Archive Information");
			// The archive fields are filled only when the "Archive Information" component exists
			// and its first item has attributes; otherwise they stay null in the JSON.
			if (archiveInfo != null)
			{
				// First requires at least one item, and this code is outside the try below, so an
				// exception here goes back to Commit's caller.
				var item = archiveInfo.ComponentItems.First();
				if (item != null && item.Attributes.Any())
				{
					// The path and file name come from the ZipHelper singleton, not from the
					// archive contents.
					traceObj.ArchivePath = ZipHelper.Instance.ArchiveFilePath;
					traceObj.ArchiveFile = Path.GetFileName(ZipHelper.Instance.ArchiveFilePath);
					traceObj.ArchiveDate = item.GetAttributeValue("ArchiveDate");
				}
			}

			// fill archive version information
			var productInfo = ComponentCollectionHelper.GetRequiredConfigItem(jsonComponents, "Product Information");
			// Version fields come from the archive's "Product Information" item; each
			// GetAttributeValue reads one named attribute.
			if (productInfo != null)
			{
				// The same at-least-one-item requirement applies here as for the archive item
				// above.
				var item = productInfo.ComponentItems.First();
				if (item != null && item.Attributes.Any())
				{
					traceObj.ArchiveToolVersion = item.GetAttributeValue("ToolVersion");
					traceObj.ArchiveToolFileVersion = item.GetAttributeValue("ToolFileVersion");
					traceObj.ArchiveCYMEVIAVersion = item.GetAttributeValue("ProductVersion");
					traceObj.ArchiveCYMEVIAVersionSP = item.GetAttributeValue("ServicePack");
					traceObj.ArchiveCYMEVIABuild = item.GetAttributeValue("Build");
					traceObj.ArchiveCultureInfoName = item.GetAttributeValue("CultureInfoName");
					traceObj.ArchiveSolution = item.GetAttributeValue("SolutionBuild");
				}
			}

			//fill file path
			var traceFilepath = Path.Combine(MigrationFilesHelper.MigrationFolderPath, "ConfigurationManager.txt");
			// A failure to write the trace file is logged as a warning and swallowed, so Commit
			// still runs its jobs.
			try
			{
				// The using block disposes the writer, which writes out the JSON before the method
				// returns.
				using (StreamWriter sw = STIOHelper.GetStreamWriter(traceFilepath))
				{
					// Public fields are serialized under their field names with indentation, and
					// unset fields appear as null.
					sw.Write(JsonConvert.SerializeObject(traceObj, Newtonsoft.Json.Formatting.Indented));
				}
			}
			catch (Exception)
			{
				// The warning names the intended file path, so the missing trace file can be
				// located.
				NotificationHelper.WriteToLog("Unable to write to '{0}'.  No trace file created".FormatString(traceFilepath), LogType.Warning);
			}
		}
        #endregion


		/// <summary>
		/// Defines Trace Values JSON Structure for Trace File being written to Archive root folder
		/// </summary>
		protected class TraceValues
		{
			// WorkTool tool & Machine
			public string MigrationDate;
			/// <summary>
			/// Both write-tool versions are read from the executing assembly's file: ProductVersion
			/// and FileVersion respectively.
			/// </summary>
			public string WriteToolVersion;
			public string WriteToolFileVersion;

			// VbrowserArchive Path
			public string ArchivePath;
			/// <summary>
			/// ArchiveFile is just the file name part of ArchivePath.
			/// </summary>
			public string ArchiveFile;
			/// <summary>
			/// ArchiveDate holds the archive's own ArchiveDate attribute text, not a time measured
			/// on this machine.
			/// </summary>
			public string ArchiveDate;

			// VbrowserArchive tool & Machine
			public string ArchiveToolVersion;
			/// <summary>
			/// The archive tool versions are the ToolVersion and ToolFileVersion attributes
			/// recorded in the archive.
			/// </summary>
			public string ArchiveToolFileVersion;
			/// <summary>
			/// ArchiveCYMEVIAVersion, SP and Build come from the archive's ProductVersion, ServicePack
			/// and Build attributes.
			/// </summary>
			public string ArchiveCYMEVIAVersion;
			public string ArchiveCYMEVIAVersionSP;
			public string ArchiveCYMEVIABuild;
			/// <summary>
			/// ArchiveCultureInfoName and ArchiveSolution hold the archive's CultureInfoName and
			/// SolutionBuild attributes as stored.
			/// </summary>
			public string ArchiveCultureInfoName;
			public string ArchiveSolution;
		}
    }
}
