/*
 * Stores subscription schedules in the task scheduler, converting between the SubscriptionSchedule
 * model and the scheduler's Schedule. The string form of the schedule id is used as both the
 * schedule name and the task name. A frequency of None stands for no timed schedule: it is never
 * saved, an update with it deletes the schedule, and reading a missing schedule returns a model
 * with None. Saved schedules carry a task whose command runs the subscription-event insert
 * procedure with the subscription id and schedule id. The two Convert overloads and their helpers
 * come in matching pairs, so a change in one direction needs the matching change in the other.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ConfigurationManager.Business.Cymevia.Common.Models;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ValreNex.Scheduling;

namespace ConfigurationManager.Business.Cymevia.Services
{
    /// <summary>
    /// Scheduler Service Access
    /// </summary>
    public class SchedulerAccess : CymeviaService, ISchedulerAccess
    {
        /// <summary>
        /// Deletes the subscription schedule.
        /// </summary>
        /// <param name="scheduleId">The schedule id.</param>
        public void DeleteSubscriptionSchedule(Guid scheduleId)
        {
            TaskScheduler.DeleteScheduleAndTask(scheduleId.ToString());
        }

        /// <summary>
        /// Gets the schedule.
        /// </summary>
        /// <param name="scheduleId">The schedule id.</param>
        /// <returns>SubscriptionSchedule</returns>
        public SubscriptionSchedule GetSubscriptionSchedule(Guid scheduleId)
        {
            // A missing schedule gives a model with Frequency None instead of null.
            Schedule schedule = TaskScheduler.GetSchedule(scheduleId.ToString());
            return schedule != null ? Convert(schedule) : GetScheduleForEventBasedSubscription(scheduleId);
        }

        /// <summary>
        /// Saves the subscription schedule.
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        /// <param name="subscriptionId">The subscription id.</param>
        public void SaveSubscriptionSchedule(SubscriptionSchedule schedule, int subscriptionId)
        {
            if (schedule == null) 
                throw new ArgumentNullException("schedule");

            var taskSchedule = Convert(schedule);

            // Convert returns null for Frequency None, so such a schedule is skipped without error
            // and nothing is saved.
            if (taskSchedule != null)
            {
                // The task takes the same guid-string name as the schedule.
                var task = BuildSubscriptionTask(subscriptionId, schedule.ScheduleId);
                TaskScheduler.Save(taskSchedule, task);
            }

        }

        /// <summary>
        /// Updates the subscription schedule.
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        public void UpdateSubscriptionSchedule(SubscriptionSchedule schedule)
        {
            if (schedule == null) 
                throw new ArgumentNullException("schedule");

            // Setting the frequency to None removes the existing schedule and task rather than
            // updating them.
            if (schedule.Frequency == SubscriptionSchedule.FrequencyType.None)
            {
                DeleteSubscriptionSchedule(schedule.ScheduleId);
                return;
            }

            // Only the converted schedule is passed; no task is built here.
            TaskScheduler.Update(Convert(schedule));
            
        }

        /// <summary>
        /// Subscriptions the schedule exists.
        /// </summary>
        /// <param name="scheduleId">The schedule id.</param>
        /// <returns>boolean</returns>
        public bool SubscriptionScheduleExists(Guid scheduleId)
        {
            Schedule schedule = TaskScheduler.GetSchedule(scheduleId.ToString());
            return schedule != null;
        }

        #region Private Methods

        private static SubscriptionSchedule Convert(Schedule schedule)
        {
            var subscriptionSchedule = new SubscriptionSchedule();
           
            var calendarDayValue = schedule.DaysString;
            // An empty or null days string leaves CalendarDayString at the model's default.
            if (!string.IsNullOrEmpty(calendarDayValue))
            {
                subscriptionSchedule.CalendarDayString = calendarDayValue;
            }

            // Only the first entry of Days is used.
            subscriptionSchedule.Day = GetWeekDay(schedule.Days);
            subscriptionSchedule.Frequency = ConvertFrequesncy(schedule.RecurrenceType);
            // Hourly is derived from the start time's minutes for every recurrence, so a daily
            // schedule at 08:30 also reports Every30Min.
            subscriptionSchedule.Hourly = ConvertHourlyFrequency(schedule.StartTime);
            subscriptionSchedule.MonthlyRelativeFrequency = ConvertWeekNumber(schedule.Week);
            // The Guid constructor throws FormatException if the schedule name is not a guid.
            subscriptionSchedule.ScheduleId = new Guid(schedule.Name);
            // The start date's ticks are added back to the stored start time (for hourly schedules
            // only the minute offset) to give a full point in time, whose date part
            // Convert(SubscriptionSchedule) writes back as the start date.
            subscriptionSchedule.StartTime = new TimeSpan(schedule.StartTime.Ticks + schedule.StartDate.Ticks);

            return subscriptionSchedule;
        }

        private static DayOfWeek GetWeekDay(IList<int> list)
        {
            // Falls back to the current culture's first day of week when Days is null or empty, or
            // when its first entry is outside 0 to 6. For example, [3] gives Wednesday and [9]
            // gives the culture default.
            DayOfWeek day = Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            if (list != null && list.Count > 0)
            {
                int n = list[0];
                if (n >= 0 && n <= 6)
                    day = (DayOfWeek)n;
            }
            return day;
        }

        private static SubscriptionSchedule.MonthlyRelativeFrequencyType ConvertWeekNumber(int week)
        {
            // Weeks 1 to 4 map directly. Anything else, including the 0 written for Last, reads
            // back as Last.
            switch (week)
            {
                case 1:
                    return SubscriptionSchedule.MonthlyRelativeFrequencyType.First;
                case 2:
                    return SubscriptionSchedule.MonthlyRelativeFrequencyType.Second;
                case 3:
                    return SubscriptionSchedule.MonthlyRelativeFrequencyType.Third;
                case 4:
                    return SubscriptionSchedule.MonthlyRelativeFrequencyType.Fourth;
                default:
                    return SubscriptionSchedule.MonthlyRelativeFrequencyType.Last;
            }
        }

        private static int ConvertWeekNumber(SubscriptionSchedule.MonthlyRelativeFrequencyType week)
        {
            // Last and any other value are written as 0, which ConvertWeekNumber(int) turns back
            // into Last.
            switch (week)
            {
                case SubscriptionSchedule.MonthlyRelativeFrequencyType.First:
                    return 1;
                case SubscriptionSchedule.MonthlyRelativeFrequencyType.Second:
                    return 2;
                case SubscriptionSchedule.MonthlyRelativeFrequencyType.Third:
                    return 3;
                case SubscriptionSchedule.MonthlyRelativeFrequencyType.Fourth:
                    return 4;
                default:
                    return 0;
            }
        }

        private static SubscriptionSchedule.HourlyFrequency ConvertHourlyFrequency(TimeSpan timeSpan)
        {
            // Only minute values 15, 30 and 45 are recognized. Zero or any other minute reads as
            // Every60Min, which matches GetHourlyStartTime writing 0 for it.
            switch (timeSpan.Minutes%60)
            {
                case 15:
                    return SubscriptionSchedule.HourlyFrequency.Every15Min;
                case 30:
                    return SubscriptionSchedule.HourlyFrequency.Every30Min;
                case 45:
                    return SubscriptionSchedule.HourlyFrequency.Every45Min;
            }
            return SubscriptionSchedule.HourlyFrequency.Every60Min;
        }

        private static SubscriptionSchedule.FrequencyType ConvertFrequesncy(Schedule.Recurrence recurrence)
        {
            // Throws ArgumentException for any recurrence without a model counterpart.
            switch (recurrence)
            {
                case Schedule.Recurrence.Daily:
                    return SubscriptionSchedule.FrequencyType.Daily;
                case Schedule.Recurrence.Hourly:
                    return SubscriptionSchedule.FrequencyType.Hourly;
                case Schedule.Recurrence.Monthly:
                    return SubscriptionSchedule.FrequencyType.Monthly;
                case Schedule.Recurrence.MonthlyRelative:
                    return SubscriptionSchedule.FrequencyType.MonthlyRelative;
                case Schedule.Recurrence.Weekly:
                    return SubscriptionSchedule.FrequencyType.Weekly;
                case Schedule.Recurrence.MonthlyByCalendarDay:
                    return SubscriptionSchedule.FrequencyType.MonthlyByCalendarDay;
            }
            throw new ArgumentException("Unknown recurrence " + recurrence, "recurrence");
        }

        private static Schedule.Recurrence ConvertFrequency(SubscriptionSchedule.FrequencyType frequency)
        {
            // None is not mapped and would throw here; Convert(SubscriptionSchedule) returns null
            // for None before calling this.
            switch (frequency)
            {
                case SubscriptionSchedule.FrequencyType.Daily:
                    return Schedule.Recurrence.Daily;
                case SubscriptionSchedule.FrequencyType.Hourly:
                    return Schedule.Recurrence.Hourly;
                case SubscriptionSchedule.FrequencyType.Monthly:
                    return Schedule.Recurrence.Monthly;
                case SubscriptionSchedule.FrequencyType.MonthlyRelative:
                    return Schedule.Recurrence.MonthlyRelative;
                case SubscriptionSchedule.FrequencyType.Weekly:
                    return Schedule.Recurrence.Weekly;
                case SubscriptionSchedule.FrequencyType.MonthlyByCalendarDay:
                    return Schedule.Recurrence.MonthlyByCalendarDay;
            }
            throw new ArgumentException("Unknown frequency " + frequency, "frequency");
        }

        private static Task BuildSubscriptionTask(int subscriptionId, Guid guid)
        {
            var guidString = guid.ToString();
            // InvariantCulture keeps the number free of culture formatting. For example,
            // subscription 42 and schedule id g give the command SQL: EXEC
            // dbo.spRPT_SubscriptionEvent_Insert 42, 'g'.
            return new Task(guidString)
                       {
                           Command = string.Format(CultureInfo.InvariantCulture, TaskCommand,StoredProcedureBody, subscriptionId, guidString)
                       };
        }

        /// <summary>
        /// Placeholder 0 takes the procedure call, 1 the subscription id, and 2 the schedule guid
        /// string inside single quotes.
        /// </summary>
        private const string TaskCommand = "SQL: {0} {1}, '{2}'";
        private const string StoredProcedureBody = "EXEC dbo.spRPT_SubscriptionEvent_Insert";

        private static Schedule Convert(SubscriptionSchedule schedule)
        {
            // A None frequency means no timed schedule, so no Schedule is produced.
            if (schedule == null || schedule.Frequency == SubscriptionSchedule.FrequencyType.None)
            {
                return null;
            }
            
            Schedule.Recurrence recurrence = ConvertFrequency(schedule.Frequency);
            string scheduleName = schedule.ScheduleId.ToString();
            // StartTime holds a full point in time as ticks, and its date part becomes the start
            // date. For example, ticks for day D at 08:30 give D at midnight, which is then passed
            // through Schedule.LimitDateRange.
            DateTime startDate = new DateTime(schedule.StartTime.Ticks).Date;
            startDate = Schedule.LimitDateRange(startDate);
            // Hourly schedules store only the minute offset, so Every45Min gives 00:45; other
            // recurrences keep the time of day from StartTime.
            TimeSpan startTime = recurrence == Schedule.Recurrence.Hourly
                                     ? GetHourlyStartTime(schedule.Hourly)
                                     : new DateTime(schedule.StartTime.Ticks).TimeOfDay;
            int weekNo = ConvertWeekNumber(schedule.MonthlyRelativeFrequency);
            string weekDays = GetDaysString(schedule);
            // Named by the schedule id, so later reads, updates and deletes by that id find this
            // schedule.
            return new Schedule(scheduleName,
                                ScheduleId.NULL,
                                true,
                                ScheduleState.TASK_STATE_ENABLED.ToString(),
                                recurrence,
                                startDate,
                                startTime,
                                startTime,
                                0,
                                0,
                                0,
                                weekNo,
                                weekDays);
        }

        /// <summary>
        /// For Monthly and MonthlyByCalendarDay the days string is the calendar-day string. For
        /// weekly and monthly-relative schedules it is the DayOfWeek number, with Sunday as 0, so
        /// Wednesday gives "3". Otherwise it is empty. GetWeekDay reads the number back.
        /// </summary>
        private static string GetDaysString(SubscriptionSchedule schedule)
        {
            switch (schedule.Frequency)
            {
                case SubscriptionSchedule.FrequencyType.Monthly:
                case SubscriptionSchedule.FrequencyType.MonthlyByCalendarDay:
                    return schedule.CalendarDayString;
                case SubscriptionSchedule.FrequencyType.MonthlyRelative:
                case SubscriptionSchedule.FrequencyType.Weekly:
                    return ((int) schedule.Day).ToString();
            }
            return String.Empty;
        }

        private static TimeSpan GetHourlyStartTime(SubscriptionSchedule.HourlyFrequency frequency)
        {
            int minutes;
            // Every60Min and any unlisted value give a zero offset, which ConvertHourlyFrequency
            // reads back as Every60Min.
            switch (frequency)
            {
                case SubscriptionSchedule.HourlyFrequency.Every15Min:
                    minutes = 15;
                    break;
                case SubscriptionSchedule.HourlyFrequency.Every30Min:
                    minutes = 30;
                    break;
                case SubscriptionSchedule.HourlyFrequency.Every45Min:
                    minutes = 45;
                    break;
                default:
                    minutes = 0;
                    break;
            }
            return TimeSpan.FromMinutes(minutes);
        }

        private static SubscriptionSchedule GetScheduleForEventBasedSubscription(Guid scheduleId)
        {
            // Only the id and a None frequency are set; every other field keeps the model's
            // default.
            return new SubscriptionSchedule(scheduleId)
            {
                Frequency = SubscriptionSchedule.FrequencyType.None
            };
        }

        #endregion
    }
}
