/*
 * Implements the subscription scheduler by forwarding every call to an ISchedulerAccess service.
 * Each method builds a DependencyManager for the installed product version, resolves that service,
 * forwards the arguments and result unchanged, and disposes the manager on leaving. No state is
 * kept between calls.
 */
using System;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Models;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Utilities;

namespace ConfigurationManager.Product.Business.Jobs.Helpers.Subscriptions
{
	public class SubscriptionScheduler : ISubscriptionScheduler
	{
		public void DeleteSubscriptionSchedule(Guid scheduleId)
		{
			// The using block disposes the manager even when the forwarded call throws; the
			// exception passes through unchanged.
			using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
			{
				var schedulerAccess = dependencyManager.GetService<ISchedulerAccess>();
				schedulerAccess.DeleteSubscriptionSchedule(scheduleId);
			}
		}

		public SubscriptionSchedule GetSubscriptionSchedule(Guid scheduleId)
		{
			using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
			{
				var schedulerAccess = dependencyManager.GetService<ISchedulerAccess>();
				// The result comes back before disposal, so callers never hold anything tied to
				// the disposed manager apart from what the service returns.
				return schedulerAccess.GetSubscriptionSchedule(scheduleId);
			}
		}

		public void SaveSubscriptionSchedule(SubscriptionSchedule schedule, int subscriptionId)
		{
			using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
			{
				var schedulerAccess = dependencyManager.GetService<ISchedulerAccess>();
				schedulerAccess.SaveSubscriptionSchedule(schedule, subscriptionId);
			}
		}

		public void UpdateSubscriptionSchedule(SubscriptionSchedule schedule)
		{
			using(var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
			{
				var schedulerAccess = dependencyManager.GetService<ISchedulerAccess>();
				schedulerAccess.UpdateSubscriptionSchedule(schedule);
			}
		}

		public bool SubscriptionScheduleExists(Guid scheduleId)
		{
			using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
			{
				var schedulerAccess = dependencyManager.GetService<ISchedulerAccess>();
				return schedulerAccess.SubscriptionScheduleExists(scheduleId);
			}
		}
	}
}
