/*
 * A writer job that deletes the schedules of every report subscription listed in the
 * RPT_Subscription table. It reads all rows at once, deletes each row's schedule when the
 * scheduler still has one, and marks the matching component item as processed. It reports progress
 * through NotificationHelper. A failing row is reported as an error, and the user's answer decides
 * whether the remaining rows are processed.
 */
using System;
using System.Collections.Generic;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using ConfigurationManager.Framework.SharedTypes.Constants;
using System.Threading;
using System.Data;
using ConfigurationManager.Business.Utilities;

using ConfigurationManager.Product.Business.Jobs.Helpers.Subscriptions;
using System.Linq;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    public class SubscriptionCleaner : WriterJobBase
    {
        public SubscriptionCleaner(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        /// <summary>
        /// Passes null as the argument list to the base job.
        /// </summary>
        public SubscriptionCleaner(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            // Without a matching component the job does nothing and reports Ignore.
            var component = GetComponent(componentCollection);
            if (component == null)
                return ErrorResponse.Ignore;

            ISubscriptionScheduler scheduler = SchedulerFactory.GetSchedulerFactory().Scheduler;
            string strSQLQuery = @"SELECT SubscriptionID, Name, ScheduleID FROM RPT_Subscription";

            var db = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));
            DataTable dt = db.ExecuteQuery(strSQLQuery, "ION_Network");
            int currentCount = 0;

            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    string name = dr["Name"].ToString();
                    // Conversion to Guid throws FormatException for a null or malformed
                    // ScheduleID. That exception is handled like any other per-row failure.
                    Guid scheduleId = new Guid(dr["ScheduleID"].ToString());

                    // A schedule is deleted only if the scheduler still returns it, so rows whose
                    // schedule is already gone count as processed without error.
                    if (scheduler.GetSubscriptionSchedule(scheduleId) != null)
                       scheduler.DeleteSubscriptionSchedule(scheduleId);

                    currentCount++;
                    SetItemProcessed(component, name);

                    // currentCount rises only for rows that succeed, so after failures the
                    // reported count stays below the row total. A cancellation raised here is also
                    // caught below and reported through NotifyError.
                    NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("WRITING"), name, currentCount, dt.Rows.Count, cts);
                }
                catch (Exception ex)
                {
                    string msg = string.Format("Failed to delete report subscription with Name {0} and ID {1} on exception '{2}'",
                        dr["Name"], dr["SubscriptionID"], ex.GetBaseException().Message);

                    ErrorResponse er = NotificationHelper.NotifyError(msg, component.Type, dr["Name"].ToString(), Constants.UNHANDLED_EXCEPTION, ResXLocalization.GetString("SubscriptionWriter"));

                    // Cancel and Skip already leave as exceptions thrown by NotifyError. Ignore
                    // moves on to the next row, and any other answer ends the job with that value.
                    if (er != ErrorResponse.Ignore)
                        return er;
                }
            }

            return ErrorResponse.Ignore;
        }

        protected override void SetItemProcessed(Component component, string name)
        {
            // Marks the first item that is still unprocessed and whose name matches exactly, with
            // case counting. For duplicate names, each call marks the next unprocessed item.
            var c = component != null ? component.ComponentItems.FirstOrDefault(s => s.Name.Equals(name) && s.Processed == false) : null;
            if (c != null)
                c.Processed = true;
        }
    }
}
