/*
 * Tests the descriptions SubscriptionSchedule builds and its mapping to and from Schedule. The
 * mapping is reached by reflection on the two private static Convert overloads. ConvertMethod
 * picks an overload by its parameter type, and ToSchedule and ToSubscription invoke it with no
 * target. Expected times are formatted with ToShortTimeString in the current culture, so the
 * asserts do not depend on one culture. The round-trip tests check what each recurrence keeps and
 * what it changes.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using ConfigurationManager.Business.Cymevia.Common.Models;
using ConfigurationManager.Business.Cymevia.Services;
using ConfigurationManager.Tests.Jobs;
using ValreNex.Scheduling;
using Xunit;

namespace ConfigurationManager.Tests.Cymevia
{
    /// <summary>
    /// 017's SubscriptionSchedule (descriptions from the embedded CymeviaResources) and 011's
    /// SchedulerAccess mapping it onto 005's Schedule. SchedulerAccess's public members all go
    /// through the scheduler database, so the mapping is reached through its private Convert pair.
    /// </summary>
    public class CymeviaSubscriptionScheduleTests
    {
        [Fact]
        public void DailyScheduleIsDescribedWithItsTime()
        {
            var schedule = new SubscriptionSchedule { Frequency = SubscriptionSchedule.FrequencyType.Daily, StartTime = new TimeSpan(14, 30, 0) };

            // The TimeSpan's ticks become a time on the first day and are formatted as the
            // description formats them, such as "2:30 PM" in en-US.
            string time = new DateTime(new TimeSpan(14, 30, 0).Ticks).ToShortTimeString();
            Assert.Equal("Frequency: Daily, Time: " + time + ".", schedule.Description);
        }

        [Fact]
        public void MonthlyRelativeScheduleIsDescribedWithWeekDayAndTime()
        {
            var schedule = new SubscriptionSchedule
            {
                Frequency = SubscriptionSchedule.FrequencyType.MonthlyRelative,
                MonthlyRelativeFrequency = SubscriptionSchedule.MonthlyRelativeFrequencyType.Second,
                Day = DayOfWeek.Tuesday,
                StartTime = new TimeSpan(8, 0, 0)
            };

            string time = new DateTime(new TimeSpan(8, 0, 0).Ticks).ToShortTimeString();
            Assert.Equal("Monthly Relative Occurrence: Second, Day: Tuesday, Time: " + time + ".", schedule.Description);
        }

        [Fact]
        public void EventBasedScheduleHasNoDescription()
        {
            var schedule = new SubscriptionSchedule { Frequency = SubscriptionSchedule.FrequencyType.None };

            // An event-based schedule has no recurrence to describe, so its description is empty.
            Assert.Equal(string.Empty, schedule.Description);
        }

        [Fact]
        public void MonthlyRelativeScheduleSurvivesTheSchedulerRoundTrip()
        {
            var subscription = new SubscriptionSchedule
            {
                Frequency = SubscriptionSchedule.FrequencyType.MonthlyRelative,
                MonthlyRelativeFrequency = SubscriptionSchedule.MonthlyRelativeFrequencyType.Last,
                Day = DayOfWeek.Wednesday,
                StartTime = new TimeSpan(6, 15, 0)
            };

            Schedule schedule = ToSchedule(subscription);
            Assert.Equal(Schedule.Recurrence.MonthlyRelative, schedule.RecurrenceType);
            // The schedule is named after the subscription's id, which is how ToSubscription gets
            // the ScheduleId back.
            Assert.Equal(subscription.ScheduleId.ToString(), schedule.Name);
            Assert.Equal(0, schedule.Week);
            // "Last" maps to week 0, and Wednesday is stored as "3", its DayOfWeek value.
            Assert.Equal("3", schedule.DaysString);
            Assert.True(schedule.Enabled);

            SubscriptionSchedule back = ToSubscription(schedule);
            Assert.Equal(subscription.ScheduleId, back.ScheduleId);
            Assert.Equal(SubscriptionSchedule.FrequencyType.MonthlyRelative, back.Frequency);
            Assert.Equal(SubscriptionSchedule.MonthlyRelativeFrequencyType.Last, back.MonthlyRelativeFrequency);
            Assert.Equal(DayOfWeek.Wednesday, back.Day);
            // The returned StartTime is the schedule's StartDate as a TimeSpan plus the original
            // 6:15, not the time of day alone.
            Assert.Equal(new TimeSpan(schedule.StartDate.Ticks) + new TimeSpan(6, 15, 0), back.StartTime);
        }

        [Fact]
        public void MonthlyScheduleKeepsItsCalendarDays()
        {
            var subscription = new SubscriptionSchedule { Frequency = SubscriptionSchedule.FrequencyType.Monthly, CalendarDayString = "1, 15, 28", StartTime = new TimeSpan(7, 0, 0) };

            Schedule schedule = ToSchedule(subscription);
            Assert.Equal(Schedule.Recurrence.Monthly, schedule.RecurrenceType);
            // Monthly schedules keep the day list as text, and reading back parses it into 1, 15
            // and 28.
            Assert.Equal("1, 15, 28", schedule.DaysString);
            Assert.Equal(new[] { 1, 15, 28 }, ToSubscription(schedule).CalendarDays);
        }

        [Fact]
        public void HourlyScheduleKeepsOnlyItsMinuteOffset()
        {
            var subscription = new SubscriptionSchedule
            {
                Frequency = SubscriptionSchedule.FrequencyType.Hourly,
                Hourly = SubscriptionSchedule.HourlyFrequency.Every45Min,
                StartTime = new TimeSpan(9, 10, 0)
            };

            Schedule schedule = ToSchedule(subscription);
            Assert.Equal(Schedule.Recurrence.Hourly, schedule.RecurrenceType);
            // The 9:10 start is not kept: StartTime holds only the 45-minute offset, and reading
            // it back gives QuarterTo.
            Assert.Equal(TimeSpan.FromMinutes(45), schedule.StartTime);

            SubscriptionSchedule back = ToSubscription(schedule);
            Assert.Equal(SubscriptionSchedule.HourlyFrequency.QuarterTo, back.Hourly);
        }

        [Fact]
        public void ShippedConfigurationGivesTheSchedulerDatabaseConnection()
        {
            // The using block disposes JobsInstalledProduct once the connection string has been
            // read.
            using (new JobsInstalledProduct())
            {
                // SchedulerAccess reaches the scheduler database through 005's NomAccessor, whose
                // connection string comes from Configuration.dat in the program folder.
                var builder = new SqlConnectionStringBuilder(NomAccessor.DefaultConnectionString);

                Assert.Equal("127.0.0.1,1", builder.DataSource);
                Assert.Equal("ION_Network", builder.InitialCatalog);
            }
        }

        [Fact]
        public void EventBasedScheduleHasNoSchedulerEntry()
        {
            var subscription = new SubscriptionSchedule { Frequency = SubscriptionSchedule.FrequencyType.None };

            // An event-based subscription converts to no scheduler entry, so the result is null.
            Assert.Null(ToSchedule(subscription));
        }

        private static Schedule ToSchedule(SubscriptionSchedule subscription)
        {
            // The null target works because Convert is static, and the cast fails if the overload
            // returns another type.
            return (Schedule)ConvertMethod(typeof(SubscriptionSchedule)).Invoke(null, new object[] { subscription });
        }

        private static SubscriptionSchedule ToSubscription(Schedule schedule)
        {
            return (SubscriptionSchedule)ConvertMethod(typeof(Schedule)).Invoke(null, new object[] { schedule });
        }

        private static MethodInfo ConvertMethod(Type from)
        {
            // Matching the exact parameter type tells the two Convert overloads apart, and
            // GetMethod returns null when none matches.
            return typeof(SchedulerAccess).GetMethod("Convert", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { from }, null);
        }
    }
}
