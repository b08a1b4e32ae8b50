/*
 * Restores archived report subscription schedules into the scheduler for the component whose type
 * matches the job name. Commit finds that component and the file named by OutputFileName in the
 * archive folder, and returns Continue if either is missing. WriteSubscriptions deserializes the
 * file into a one-table DataSet and turns each row's byte payload back into a
 * SubscriptionSchedule. For each schedule it looks up the linked subscription in the ION_Network
 * database by schedule id, then saves or updates the schedule in the scheduler. Row failures go
 * through NotificationHelper, whose response decides whether to continue or to abort with that
 * response.
 */
namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading;

    using ConfigurationManager.Business.Core;
    using ConfigurationManager.Business.Cymevia.Common.Models;
    using ConfigurationManager.Business.Utilities;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Framework.SharedTypes.FileHandles;
    using ConfigurationManager.Product.Business.Jobs.Helpers.Subscriptions;
    using ConfigurationManager.Product.Business.Jobs.Localization;
    using ConfigurationManager.Product.Business.Jobs.Utilities;
    using ConfigurationManager.Product.Business.Utilities;

    using Constants = ConfigurationManager.Framework.SharedTypes.Constants.Constants;

    public class SubscriptionWriter : WriterJobBase
    {
        public SubscriptionWriter(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments)
        {
        }

        public SubscriptionWriter(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null)
        {
        }

        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            // Matches the component whose Type equals the job Name, using the base class lookup.
            var component = GetComponent(componentCollection);
            if (component == null)
            {
                return ErrorResponse.Continue;
            }

            // OutputFileName is a settable base property that is not assigned here; the file is
            // expected directly inside the archive folder.
            var reportsubscriptionFilePath = System.IO.Path.Combine(archiveFilePath, OutputFileName);
            if (!STIOHelper.FileExists(reportsubscriptionFilePath))
            {
                return ErrorResponse.Continue;
            }

            NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_WRITING_REPORTSUBSCRIPTIONS"), Name, string.Empty, string.Empty, Name, LogType.Information);
            return WriteSubscriptions(reportsubscriptionFilePath, component, cts);
        }

        private ErrorResponse WriteSubscriptions(string reportsubscriptionFilePath, Component component, CancellationTokenSource cts)
        {
            // Defines the expected table before reading: ReportSubscriptionSchedules, with a
            // string name column and a byte-array schedule column, which
            // DeSerializeDataSetConfiguration then fills from the file.
            var dataSet = new DataSet();
            var scheduleDataTable = new DataTable("ReportSubscriptionSchedules");
            scheduleDataTable.Columns.Add("SubscriptionName");
            scheduleDataTable.Columns.Add("SubscriptionScheduleObj", typeof(byte[]));
            dataSet.Tables.Add(scheduleDataTable);

            SerializationHelper.DeSerializeDataSetConfiguration(reportsubscriptionFilePath, dataSet);

            // count starts at 1 and advances only after a schedule is written, while totalCount
            // includes failed rows. For example, with 3 rows where the second fails, status shows
            // 1 of 3, then 2 of 3.
            var totalCount = scheduleDataTable.Rows.Count;
            var count = 1;

            foreach (DataRow scheduleRow in scheduleDataTable.Rows)
            {
                var subscriptionName = scheduleRow["SubscriptionName"].ToString();
                try
                {
                    // A deserialization or cast exception falls to the catch below, while a null
                    // result takes the else branch.
                    var archiveSubscriptionSchedule = (SubscriptionSchedule)SerializationHelper.DeserializeObject((byte[])scheduleRow["SubscriptionScheduleObj"]);

                    if (archiveSubscriptionSchedule != null)
                    {
                        var itemDisplayName = GetSubscriptionDisplayName(subscriptionName, archiveSubscriptionSchedule);
                        NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("WRITING"), itemDisplayName, count, totalCount, cts);
                        SaveSubscriptionSchedule(archiveSubscriptionSchedule);
                        // The item is marked processed even when SaveSubscriptionSchedule returned
                        // early because no database subscription matched the schedule id.
                        SetItemProcessed(component, subscriptionName);
                        count++;
                    }
                    else
                    {
                        var errorResponse = NotificationHelper.NotifyError(ResXLocalization.GetString("LOG_FAILED_READ_SUBSCRIPTION") + OutputFileName, component.Type, scheduleRow["SubscriptionName"].ToString(), string.Empty, ResXLocalization.GetString("SubscriptionWriter"));
                        // NotifyError's return value controls the flow: Continue skips this row,
                        // and any other response ends the loop and is returned from Commit.
                        if (errorResponse != ErrorResponse.Continue)
                        {
                            return errorResponse;
                        }
                    }
                }
                catch (Exception exp)
                {
                    // GetBaseException gives the innermost message. For a failure wrapped by
                    // UpdateSubscriptionSchedule, the scheduler's own message is therefore
                    // reported instead of the wrapper text.
                    var errorResponse = NotificationHelper.NotifyError($"Failed to write report subscription with Name {scheduleRow[ "SubscriptionName" ]} on exception '{exp.GetBaseException().Message}'", component.Type, scheduleRow["SubscriptionName"].ToString(), Constants.UNHANDLED_EXCEPTION, ResXLocalization.GetString("SubscriptionWriter"));
                    if (errorResponse != ErrorResponse.Continue)
                    {
                        return errorResponse;
                    }
                }
            }

            return ErrorResponse.Continue;
        }

        /// <summary>
        /// Function to save the subscription schedule
        /// </summary>
        /// <param name="archiveSubscriptionSchedule">The archived ScubscriptionSchedule object</param>
        private void SaveSubscriptionSchedule(SubscriptionSchedule archiveSubscriptionSchedule)
        {
            // A schedule is written only when the database already holds a subscription with this
            // schedule id. A null or blank scalar means no match, and the row is skipped without
            // notice.
            string existingSubscriptionId = GetExistingSubscriptionIdFromDatabase(archiveSubscriptionSchedule.ScheduleId);
            if (string.IsNullOrWhiteSpace(existingSubscriptionId))
            {
                return;
            }

            // Convert.ToInt32 throws if the returned text is not an integer; WriteSubscriptions
            // catches and reports this per row.
            UpdateSubscriptionSchedule(Convert.ToInt32(existingSubscriptionId), archiveSubscriptionSchedule);
        }

        /// <summary>
        /// Function to update the subscription schedule
        /// </summary>
        /// <param name="subscriptionId">The ID of the subscription</param>
        /// <param name="schedule">The ScubscriptionSchedule object</param>
        private static void UpdateSubscriptionSchedule(int subscriptionId, SubscriptionSchedule schedule)
        {
            try
            {
                var scheduler = SchedulerFactory.GetSchedulerFactory().Scheduler;
                // When the scheduler does not know this ScheduleId, the schedule is saved and
                // linked to the subscription id; otherwise the existing one is updated.
                if (!scheduler.SubscriptionScheduleExists(schedule.ScheduleId))
                {
                    scheduler.SaveSubscriptionSchedule(schedule, subscriptionId);
                }
                else
                {
                    scheduler.UpdateSubscriptionSchedule(schedule);
                }
            }
            catch (Exception exp)
            {
                // Wrapping keeps the original as the inner exception, which the caller's
                // GetBaseException reads back.
                throw new Exception("Error updating subscription schedule", exp);
            }
        }

        /// <summary>
        /// Function to get the existing subscription Id based on specified schedule ID from database
        /// </summary>
        /// <param name="scheduleId">The schedule ID</param>
        /// <returns>It return subscription id is a string</returns>
        private string GetExistingSubscriptionIdFromDatabase(Guid scheduleId)
        {
            var validateSchedule = $"SELECT SubscriptionID FROM RPT_Subscription WHERE ScheduleID = '{scheduleId}'";
            var sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));
            // The result is returned as text; SaveSubscriptionSchedule treats null or whitespace
            // as no matching subscription.
            var existingSubscriptionId = sqlHelper.ExecuteScalar(validateSchedule, "ION_Network");
            return existingSubscriptionId;
        }

        protected override void SetItemProcessed(Component component, string name)
        {
            if (component != null)
            {
                // Unlike the base version, this skips items that are already processed. When
                // several items share a name, each call marks the next unprocessed one, e.g. two
                // rows named Daily mark both Daily items in turn.
                var componentItem = component.ComponentItems.FirstOrDefault(s => s.Name.Equals(name) && !s.Processed);
                if (componentItem != null)
                {
                    componentItem.Processed = true;
                }
            }
        }

        private string GetSubscriptionDisplayName(string subscriptionName, SubscriptionSchedule subscriptionSchedule)
        {
            // Example: name Sales with description Monthly displays "Sales – Monthly". A null or
            // empty description, or a null schedule, displays just "Sales".
            return !string.IsNullOrEmpty(subscriptionSchedule?.Description) ? $"{subscriptionName} – {subscriptionSchedule.Description}" : subscriptionName;
        }
    }
}
