/*
 * Decides once which subscription scheduler the process uses. It chooses SQL Server Agent unless a
 * toggle requests the ION task scheduler or the ION_Network server is an Express edition, in which
 * case it uses the subscription scheduler. The first GetSchedulerFactory call builds and caches
 * the factory, whose constructor fixes Scheduler from that decision.
 */
using System;
using System.Data.SqlClient;
using ConfigurationManager.Business.Utilities;

namespace ConfigurationManager.Product.Business.Jobs.Helpers.Subscriptions
{
    public class SchedulerFactory
    {
        private bool? _usingSqlServerAgent;

        private SchedulerFactory()
        {
            if (UsingSqlServerAgent())
            {
                Scheduler = new SqlAgentScheduler();
                return;
            }

            Scheduler = new SubscriptionScheduler();
        }

        private static SchedulerFactory _singletonFactory;

        public static SchedulerFactory GetSchedulerFactory()
        {
            if (_singletonFactory != null)
            {
                return _singletonFactory;
            }

            _singletonFactory = new SchedulerFactory();
            return _singletonFactory;
        }

        public ISubscriptionScheduler Scheduler { get; }

        private static bool IsSqlEpress()
        {
            var sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));
            var sqlEdition = "SELECT @@VERSION";
            var version = sqlHelper.ExecuteScalar(sqlEdition, "ION_Network");
            return version.Contains("Express");
        }

        public bool UsingSqlServerAgent()
        {
            if (_usingSqlServerAgent.HasValue)
            {
                return _usingSqlServerAgent.Value; // this code is used to avoid querying the database for sql agent usage
            }

            // The toggle short-circuits the check, so no database query runs when it is set.
            var usingIonTaskScheduler = SubscriptionSchedulerToggle.UseIonTaskScheduler || IsSqlEpress();
            _usingSqlServerAgent = !usingIonTaskScheduler;
            return _usingSqlServerAgent.Value;
        }
    }
}
