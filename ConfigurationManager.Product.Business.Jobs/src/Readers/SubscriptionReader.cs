#region # using directives #

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Helpers.Subscriptions;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using ConfigurationManager.Product.Business.Utilities;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using Microsoft.SqlServer.Management.Common;

#endregion

namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    /// <summary>
    /// Subscription Readers job class
    /// </summary>
    public class SubscriptionReader : ReaderJobBase
    {
        #region Constructor

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="jobNameSpace">The job namespace</param>
        /// <param name="jobName">The job name</param>
        /// <param name="arguments">Arguments list</param>
        public SubscriptionReader(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments) { }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="jobNameSpace">The job namespace</param>
        /// <param name="jobName">The job name</param>
        public SubscriptionReader(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null) { }

        #endregion

        #region Public override methods

        /// <summary>
        /// Job write method
        /// </summary>
        /// <param name="componentCollection">Configuration component collection</param>
        /// <param name="archivePath">The directory where output is stored</param>
        /// <param name="cts">Cancellation token source</param>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archivePath, CancellationTokenSource cts)
        {
            // The component items are filled while the subscriptions are read, before the file is
            // written.
            var component = GetRequiredComponent(componentCollection);
            var subscriptions = GetSubscriptions(component, cts);
            // Only the subscriptions whose schedules were read make it into the table.
            var dataTable = ListToDataTable(subscriptions);
            var dataSet = new DataSet("Report_Subscriptions_DataSet");
            dataSet.Tables.Add(dataTable);

            var outputFilePath = Path.Combine(archivePath, OutputFileName);
            // The folder holding the output file is created on demand.
            if (!STIOHelper.DirectoryExists(Path.GetDirectoryName(outputFilePath)))
            {
                STIOHelper.CreateDirectory(Path.GetDirectoryName(outputFilePath));
            }

            SerializationHelper.SerializeDataSetConfiguration(dataSet, outputFilePath);
            return ErrorResponse.Continue;
        }

        /// <summary>
        /// Builds one row per subscription. The schedule object is stored as serialized bytes so
        /// the table can be written as plain data.
        /// </summary>
        private DataTable ListToDataTable(IEnumerable<Subscription> subscriptionList)
        {
            var list = subscriptionList.ToList();

            //create the datatable with data structure
            DataTable table = new DataTable("ReportSubscriptionSchedules");
            table.Columns.Add("SubscriptionName");
            table.Columns.Add("SubscriptionScheduleObj", typeof(byte[]));

            //create a row for each subscription, serialized string of the schedule, store that in a datatable to be serialized by a data set and stored in a file
            foreach (var subscription in list)
            {                
                var row = table.NewRow();
                row["SubscriptionName"] = subscription.Name;
                row["SubscriptionScheduleObj"] = SerializationHelper.SerializeObject(subscription.Schedule);
                table.Rows.Add(row);
            }

            //accept all the changes made to the data table since it was loaded or since AcceptChanges was last called.
            table.AcceptChanges();
            return table;
        }

        private List<Subscription> GetSubscriptions(Component component, CancellationTokenSource cts)
        {
            // The count grows only when a row succeeds, so the status after a failed row repeats
            // the same number.
            var count = 1;

            //create a list of subscriptions
            var subscriptions = new List<Subscription>();

            //get subscriptionId and appropriate schedule ID from the 'ion_network' db
            var sqlCommand = "SELECT SubscriptionID, Name, ScheduleID FROM RPT_Subscription";
            var sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));
            var dataTable = sqlHelper.ExecuteQuery(sqlCommand, "ION_Network");

            // A null result gives an empty list, so Commit still writes an empty table.
            if (dataTable == null)
                return subscriptions;

            //the scheduler to get the schedule from
            var factory = SchedulerFactory.GetSchedulerFactory();
            var scheduler = factory.Scheduler;

            //for each row in the table, get the schedule, create a new Subscription, add the subscription to the list
            foreach (DataRow row in dataTable.Rows)
            {
                var subscriptionId = row["SubscriptionID"].ToString();
                var subscriptionName = row["Name"].ToString();

                NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("SAVING"), subscriptionName, count, dataTable.Rows.Count, cts);

                try
                {
                    // A missing or malformed ScheduleID throws here and is handled as a failure of
                    // this row only.
                    var scheduleId = new System.Guid(row["ScheduleID"].ToString());
                    var subscriptionSchedule = scheduler.GetSubscriptionSchedule(scheduleId);
                    if (subscriptionSchedule == null)
                    {
                        // A schedule the scheduler does not know is reported like any other row
                        // failure.
                        throw new ApplicationException(string.Format("Could not find schedule '{0}' for subscription '{1}'", scheduleId, subscriptionId));
                    }
                    
                    var subscription = new Subscription
                    {
                        Name = subscriptionName,
                        Schedule = subscriptionSchedule
                    };

                    subscriptions.Add(subscription);

                    var instanceItem = new ComponentItem
                    {
                        Name = subscriptionName,
                        DisplayName = GetSubscriptionName(subscription)
                    };
                    component.ComponentItems.Add(instanceItem);
                    count++;
                }
                catch (Exception ex)
                {
                    // Each failing row is reported on its own. If the response is Continue, the
                    // row is skipped; any other response stops the loop.
                    var errorResponse = NotificationHelper.NotifyError(
                        string.Format("Failed to get report subscription with Name {0} and ID {1} on exception '{2}'", subscriptionName, subscriptionId, ex.GetBaseException().Message),
                        component.Type,
                        subscriptionName,
                        Constants.UNHANDLED_EXCEPTION,
                        ResXLocalization.GetString("SubscriptionReader"));

                    if (errorResponse != ErrorResponse.Continue)
                    {
                        break;
                    }
                }
            }

            // After an early stop, the subscriptions read so far are still returned and saved.
            return subscriptions;
        }

        private string GetSubscriptionName(Subscription subscription)
        {
            // A schedule with no description shows the bare name. Otherwise the result looks like
            // "Monthly Energy - Every 1st at 06:00".
            if (string.IsNullOrEmpty(subscription.Schedule?.Description))
            {
                return subscription.Name;
            }

            return $"{subscription.Name} - {subscription.Schedule.Description}";
        }
        #endregion
    }
}
