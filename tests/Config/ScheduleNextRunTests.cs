/*
 * Checks next run times of schedules built with a start time a few hours ahead. Daily, weekly and
 * monthly-by-calendar-day schedules must report as NextStart the first matching date at that time
 * that is not before now. A weekly schedule with no days must report DateTime.MaxValue. Each
 * expected value comes from FirstRunAfterNow, which scans forward day by day, apart from
 * Schedule's own calculation.
 */
using System;
using System.Linq;
using ValreNex.Scheduling;
using Xunit;

namespace ConfigurationManager.Tests.Config
{
    /// <summary>
    /// 005: next run times of schedules, built as 011's SchedulerAccess builds them.
    /// </summary>
    public class ScheduleNextRunTests
    {
        /// <summary>
        /// A start time six hours away from now, so the test never races the schedule's own clock.
        /// </summary>
        private static readonly TimeSpan StartTime = TimeSpan.FromMinutes(Math.Floor((DateTime.Now.TimeOfDay.TotalMinutes + 360) % 1440));

        /// <summary>
        /// A start date 40 days back puts the schedule's beginning well before today, and the same
        /// StartTime is passed twice.
        /// </summary>
        private static Schedule Build(Schedule.Recurrence recurrence, string days)
        {
            return new Schedule(Guid.NewGuid().ToString(), ScheduleId.NULL, true, ScheduleState.TASK_STATE_ENABLED.ToString(),
                recurrence, DateTime.Today.AddDays(-40), StartTime, StartTime, 0, 0, 0, 0, days);
        }

        /// <summary>
        /// The first moment at StartTime, from today on, whose date passes the test.
        /// </summary>
        private static DateTime FirstRunAfterNow(Func<DateTime, bool> dateMatches)
        {
            DateTime now = DateTime.Now;
            // Scans 62 days from today, enough to reach the next 1st or 15th, and First throws if
            // no day matches. The t >= now filter drops today's candidate when StartTime wrapped
            // past midnight: with now at 20:30, StartTime is 02:30, so tomorrow 02:30 is expected.
            return Enumerable.Range(0, 62).Select(d => DateTime.Today.AddDays(d).Add(StartTime))
                .First(t => t >= now && dateMatches(t));
        }

        [Fact]
        public void DailyScheduleRunsNextAtItsStartTime()
        {
            DateTime expected = FirstRunAfterNow(d => true);

            Schedule schedule = Build(Schedule.Recurrence.Daily, string.Empty);

            Assert.Equal(ScheduleState.Active, schedule.State);
            Assert.Equal(expected, schedule.NextStart);
        }

        [Fact]
        public void WeeklyScheduleRunsNextOnTheEarliestListedWeekday()
        {
            DateTime expected = FirstRunAfterNow(d => d.DayOfWeek == DayOfWeek.Monday || d.DayOfWeek == DayOfWeek.Thursday);

            // Days come unsorted with a space; the test expects 1 to mean Monday, 4 Thursday, and
            // DaysString sorted back as "1, 4".
            Schedule schedule = Build(Schedule.Recurrence.Weekly, "4, 1");

            Assert.Equal(expected, schedule.NextStart);
            Assert.Equal("1, 4", schedule.DaysString);
        }

        [Fact]
        public void MonthlyByCalendarDayRunsNextOnTheEarliestListedDay()
        {
            DateTime expected = FirstRunAfterNow(d => d.Day == 1 || d.Day == 15);

            // Calendar days are given unsorted and without spaces.
            Schedule schedule = Build(Schedule.Recurrence.MonthlyByCalendarDay, "15,1");

            Assert.Equal(expected, schedule.NextStart);
        }

        [Fact]
        public void WeeklyScheduleWithoutDaysIsNeverDue()
        {
            // An empty day list gives no run date, reported as DateTime.MaxValue.
            Assert.Equal(DateTime.MaxValue, Build(Schedule.Recurrence.Weekly, string.Empty).NextStart);
        }
    }
}
