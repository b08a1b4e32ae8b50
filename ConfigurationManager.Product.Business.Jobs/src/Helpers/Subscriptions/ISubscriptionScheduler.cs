/*
 * The contract for storing subscription schedules. A schedule is saved against an integer
 * subscription id, and is then fetched, checked, updated or deleted by its own Guid.
 */
using System;
using ConfigurationManager.Business.Cymevia.Common.Models;

namespace ConfigurationManager.Product.Business.Jobs.Helpers.Subscriptions
{
    public interface ISubscriptionScheduler
    {
        void SaveSubscriptionSchedule(SubscriptionSchedule schedule, int subscriptionId);
        SubscriptionSchedule GetSubscriptionSchedule(Guid scheduleId);
        void DeleteSubscriptionSchedule(Guid scheduleId);
        void UpdateSubscriptionSchedule(SubscriptionSchedule schedule);
        bool SubscriptionScheduleExists(Guid scheduleId);

    }
}
