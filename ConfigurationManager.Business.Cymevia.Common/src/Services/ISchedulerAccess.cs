/*
 * Stores SubscriptionSchedule objects, keyed by their ScheduleId Guid; saving also takes the
 * owning subscription's integer id, while updating takes the schedule alone.
 */
using ConfigurationManager.Business.Cymevia.Common.Models;
using System;

namespace ConfigurationManager.Business.Cymevia.Common.Services
{
    public interface ISchedulerAccess : ICymeviaService
    {
        void SaveSubscriptionSchedule(SubscriptionSchedule schedule, int subscriptionId);
        SubscriptionSchedule GetSubscriptionSchedule(Guid scheduleId);
        void DeleteSubscriptionSchedule(Guid scheduleId);
        void UpdateSubscriptionSchedule(SubscriptionSchedule schedule);
        bool SubscriptionScheduleExists(Guid scheduleId);
    }
}
