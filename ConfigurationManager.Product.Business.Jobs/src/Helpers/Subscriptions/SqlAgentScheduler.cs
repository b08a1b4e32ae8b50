/*
 * Stores report subscription schedules as SQL Server Agent jobs through SMO and reads them back as
 * SubscriptionSchedule objects. Saving creates one job named by the schedule's GUID. That job gets
 * a single T-SQL step calling dbo.spRPT_SubscriptionEvent_Insert with the subscription id and that
 * name, plus one or more job schedules picked by the subscription's frequency. Reading finds the
 * job by the same name and folds each of its job schedules back into one SubscriptionSchedule, so
 * the write-side encodings (schedule names, weekday bit values, minute offsets) must stay matched
 * to the read-side conversions. Updating keeps the job and its step and replaces only the
 * schedules, and each method that reaches the server opens a fresh job server connection.
 */
using System;
using System.Threading;
using ConfigurationManager.Business.Cymevia.Common.Models;
using ConfigurationManager.Business.Utilities;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Smo.Agent;

namespace ConfigurationManager.Product.Business.Jobs.Helpers.Subscriptions
{
	/// <summary>
	/// Holds only constants, so every call works from scratch against the server instead of relying
	/// on earlier calls.
	/// </summary>
	public class SqlAgentScheduler : ISubscriptionScheduler
	{
		#region Private member variables

		/// <summary>
		/// The category is applied only when one with this exact name already exists on the server;
		/// otherwise the job keeps the default category.
		/// </summary>
		private const string SubscriptionCategory = "ION SUBSCRIPTION";
		/// <summary>
		/// Also the marker SetOnceSchedule searches for when reading, so renaming it stops existing
		/// alarm jobs from being read back as OnAlarm.
		/// </summary>
		private const string AlarmScheduleName = "On Alarm.";
		/// <summary>
		/// Each pattern wraps the parent name "schedule for &lt;guid&gt;", giving for example
		/// "Daily schedule for &lt;guid&gt;"; MonthlyScheduleName is reused for monthly relative
		/// schedules.
		/// </summary>
		private const string DailyScheduleName = "Daily {0}";
		private const string WeeklyScheduleName = "Weekly {0}";
		private const string MonthlyScheduleName = "Monthly {0}";
		/// <summary>
		/// Gives names such as "Monthly schedule for &lt;guid&gt;: day 15", one per calendar day.
		/// </summary>
		private const string MonthlyDayScheduleName = "{0}: day {1}";
		private const string OnceScheduleName = "Once {0}";
		private const string HourlyScheduleName = "Hourly {0}";

		/// <summary>
		/// These minute offsets are used both to build hourly schedules and to map a start minute
		/// back; any start minute outside this set makes reading throw.
		/// </summary>
		private const int OnTheHour = 0;
		private const int QuarterPast = 15;
		private const int HalfPast = 30;
		private const int QuarterTo = 45;

		private const string HourlyFrequencyNotFound = "Hourly Frequency not found.";

		#endregion

		#region Public methods

		public void SaveSubscriptionSchedule(SubscriptionSchedule schedule, int subscriptionId)
		{
			if (schedule != null)
			{
				try
				{
					JobServer jobServer = GetSqlJobServer();
					// The GUID string is the job's only link to the schedule; GetJob, delete and
					// update all look the job up by this same string.
					string jobName = schedule.ScheduleId.ToString();

					// The job must exist before the step and schedules, which are created against
					// it.
					Job job = CreateJobOnServer(jobServer, jobName);

					// For subscription 42 this yields "dbo.spRPT_SubscriptionEvent_Insert 42,
					// '<guid>'", the job name passed quoted as a string.
					string commandToExecute = string.Format("dbo.spRPT_SubscriptionEvent_Insert {0}, '{1}'",
						subscriptionId, jobName);
					CreateJobStepForJob(job, commandToExecute);

					string scheduleName = string.Format("schedule for {0}", jobName);
					// The frequency-specific builders wrap this name again, so the final schedule
					// names depend on both patterns.
					CreateScheduleForJob(job, scheduleName, schedule);
				}
				catch (Exception ex)
				{
					// Any failure from the server calls surfaces as an ApplicationException naming
					// both the schedule and the subscription.
					throw new ApplicationException(string.Format("Error saving schedule {0} for subscription {1}.", schedule.ScheduleId, subscriptionId), ex);
				}
			}
		}

		/// <summary>
		/// Returns null when no job carries this GUID; otherwise every job schedule is folded into
		/// one object, so fields are set by the last schedule while monthly days accumulate.
		/// </summary>
		public SubscriptionSchedule GetSubscriptionSchedule(Guid scheduleId)
		{
			Job job = GetJob(scheduleId.ToString());

			if(job == null)
			{
				return null;
			}

			// Starts with only the id; SetSchedule fills frequency, day, start time and calendar
			// days.
			var subscriptionSchedule = new SubscriptionSchedule(scheduleId);

			foreach(JobSchedule jobSchedule in job.JobSchedules)
			{
				SetSchedule(subscriptionSchedule, jobSchedule);
			}
			return subscriptionSchedule;
		}

		/// <summary>
		/// Removes the whole job found under the schedule's GUID; any failure is rethrown with the
		/// schedule id.
		/// </summary>
		public void DeleteSubscriptionSchedule(Guid scheduleId)
		{
			try
			{
				Job job = GetJob(scheduleId.ToString());
				job.Drop();
			}
			catch (Exception exc)
			{
				throw new Exception(String.Format("Error deleting schedule {0}.", scheduleId), exc);
			}
		}

		public void UpdateSubscriptionSchedule(SubscriptionSchedule schedule)
		{
			// Checked before any server contact, so a null schedule never reaches the catch block
			// below.
			if(schedule == null)
			{
				throw new ArgumentNullException("schedule");
			}

			try
			{
				Job job = GetJob(schedule.ScheduleId.ToString());

				// Counts down so that, if a Drop removes its entry from the collection, the
				// entries not yet visited keep their indexes.
				for (var i = job.JobSchedules.Count - 1; i >= 0; i--)
				{
					job.JobSchedules[i].Drop();
				}

				// The job name is the schedule GUID, so the rebuilt name matches the one
				// SaveSubscriptionSchedule used.
				string scheduleName = string.Format("schedule for {0}", job.Name);
				CreateScheduleForJob(job, scheduleName, schedule);
			}
			catch (Exception exc)
			{
				throw new Exception(String.Format("Error updating schedule {0}.", schedule.ScheduleId), exc);
			}
		}

		public bool SubscriptionScheduleExists(Guid scheduleId)
		{
			// Reads the full schedule, so a job whose schedules have an unrecognised frequency
			// type throws here instead of returning true.
			return GetSubscriptionSchedule(scheduleId) != null;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// A new SqlManager is built on the ION_Network connection string on every call; nothing is
		/// cached.
		/// </summary>
		private JobServer GetSqlJobServer()
		{
			var connectionString = EnterpriseUtilities.GetConnectionString("ION_Network");
			var sqlManager = new SqlManager(connectionString);
			return sqlManager.GetJobServer();
		}

		private static Job CreateJobOnServer(JobServer jobServer, string jobName)
		{
			// New jobs are owned by the ION login and enabled at once.
			var subscriptionJob = new Job(jobServer, jobName) {OwnerLoginName = "ION", IsEnabled = true};
			if(jobServer.JobCategories.Contains(SubscriptionCategory))
			{
				subscriptionJob.Category = SubscriptionCategory;
			}
			// Create runs first so the job exists on the server before it is assigned to the local
			// target server.
			subscriptionJob.Create();
			subscriptionJob.ApplyToTargetServer("(local)");

			return subscriptionJob;
		}

		private void CreateJobStepForJob(Job job, string commandToExecute)
		{
		    // The single step runs in the ION_Network database, and both outcomes end the job, so
		    // no later step could ever run.
		    var subscriptionJobStep = new JobStep(job, "Job step for scheduling")
		    {
		        Command = commandToExecute, 
                DatabaseName = "ION_Network", 
                OnSuccessAction = StepCompletionAction.QuitWithSuccess, 
                OnFailAction = StepCompletionAction.QuitWithFailure
            };
		    subscriptionJobStep.Create();
		}

		private static void CreateScheduleForJob(Job job, string scheduleName, SubscriptionSchedule schedule)
		{
			// A frequency value with no case here creates no schedule and returns silently,
			// leaving the job unscheduled.
			switch(schedule.Frequency)
			{
				case SubscriptionSchedule.FrequencyType.Daily:
					CreateDailySchedule(job, schedule, scheduleName);
					break;
				case SubscriptionSchedule.FrequencyType.Weekly:
					CreateWeeklySchedule(job, schedule, scheduleName);
					break;
				case SubscriptionSchedule.FrequencyType.Monthly:
					CreateMonthlySchedule(job, schedule, scheduleName);
					break;
				case SubscriptionSchedule.FrequencyType.Hourly:
					CreateHourlySchedule(job, schedule, scheduleName);
					break;
				case SubscriptionSchedule.FrequencyType.OnAlarm:
					CreateAlarmSchedule(job);
					break;
				case SubscriptionSchedule.FrequencyType.Once:
					CreateOnceSchedule(job, schedule, scheduleName);
					break;
				case SubscriptionSchedule.FrequencyType.MonthlyRelative:
					CreateMonthlyRelativeSchedule(job, schedule, scheduleName);
					break;
			}
		}

		private static void CreateAlarmSchedule(Job job)
		{
			// Only the name is set; reading recognises an alarm schedule by this name alone.
			string scheduleForAlarmJobnName = string.Format(AlarmScheduleName);
			var alarmSchedule = new JobSchedule(job, scheduleForAlarmJobnName);
			alarmSchedule.Create();
		}

		private static void CreateDailySchedule(Job job, SubscriptionSchedule schedule, string parentScheduleName)
		{
			string scheduleForDailyJobName = string.Format(DailyScheduleName, parentScheduleName);
			// FrequencyInterval 1 means every day, running once at the time of day in StartTime,
			// active from the moment of saving.
			var dailySchedule = new JobSchedule(job, scheduleForDailyJobName)
			{
				FrequencyTypes = FrequencyTypes.Daily,
				FrequencySubDayTypes = FrequencySubDayTypes.Once,
				FrequencyInterval = 1,
                ActiveStartDate = DateTime.Now,
                ActiveStartTimeOfDay = schedule.StartTime
			};
			dailySchedule.Create();
		}

		private static void CreateWeeklySchedule(Job job, SubscriptionSchedule schedule, string parentScheduleName)
		{
			string scheduleForWeeklyJobName = string.Format(WeeklyScheduleName, parentScheduleName);
			// FrequencyInterval holds the weekday as a bit from ConvertWeekday, such as Friday as
			// 32; recurrence 1 means every week.
			var weeklySchedule = new JobSchedule(job, scheduleForWeeklyJobName)
			{
				FrequencyTypes = FrequencyTypes.Weekly,
				FrequencySubDayTypes = FrequencySubDayTypes.Once,
				FrequencyInterval = ConvertWeekday(schedule.Day),
				FrequencyRecurrenceFactor = 1,
                ActiveStartDate = DateTime.Now,
                ActiveStartTimeOfDay = schedule.StartTime
			};
			weeklySchedule.Create();
		}

		private static void CreateMonthlySchedule(Job job, SubscriptionSchedule schedule, string parentScheduleName)
		{
			// For each date, create a new schedule
			string scheduleForMonthlyJobName = string.Format(MonthlyScheduleName, parentScheduleName);
			// Days {1, 15} give two schedules, one for each day; an empty list creates none.
			foreach (int day in schedule.CalendarDays)
			{
				CreateMonthlyScheduleForDay(job, schedule.StartTime, scheduleForMonthlyJobName, day);
			}
			
		}

		private static void CreateMonthlyScheduleForDay(Job job, TimeSpan startTime, string parentScheduleName, int calendarDay)
		{
			string thisMonthScheduleName = string.Format(MonthlyDayScheduleName, parentScheduleName, calendarDay);
			// FrequencyInterval here is the calendar day of the month, and the job runs that day
			// every month.
			var monthlySchedule = new JobSchedule(job, thisMonthScheduleName)
			{
				FrequencyTypes = FrequencyTypes.Monthly,
				FrequencySubDayTypes = FrequencySubDayTypes.Once,
				FrequencyInterval = calendarDay,
				FrequencyRecurrenceFactor = 1,
                ActiveStartDate = DateTime.Now,
                ActiveStartTimeOfDay = startTime
			};
			monthlySchedule.Create();			
		}

		private static void CreateOnceSchedule(Job job, SubscriptionSchedule schedule, string parentScheduleName)
		{
			string scheduleForOnceJobName = string.Format(OnceScheduleName, parentScheduleName);
			// StartTime's ticks are read as a full date and time, so the run date comes from the
			// schedule rather than from now.
			var onceSchedule = new JobSchedule(job, scheduleForOnceJobName)
			{
				FrequencyTypes = FrequencyTypes.OneTime,
				ActiveStartDate = new DateTime(schedule.StartTime.Ticks),
				ActiveStartTimeOfDay = schedule.StartTime
			};
			onceSchedule.Create();
		}

		// Relative ie second Tuesday each month
		private static void CreateMonthlyRelativeSchedule(Job job, SubscriptionSchedule schedule, string parentScheduleName)
		{
			string scheduleForMonthlyRelativeName = string.Format(MonthlyScheduleName, parentScheduleName);
			// "Second Tuesday" maps to FrequencyRelativeIntervals.Second with FrequencyInterval 3
			// from ConvertRelativeWeekday.
			var monthlyRelativeSchedule = new JobSchedule(job, scheduleForMonthlyRelativeName)
			{
				FrequencyTypes = FrequencyTypes.MonthlyRelative,
				FrequencyRecurrenceFactor = 1,
				FrequencyRelativeIntervals = ConvertWeekOfMonth(schedule.MonthlyRelativeFrequency),
				FrequencyInterval = ConvertRelativeWeekday(schedule.Day),
                ActiveStartDate = DateTime.Now,
                ActiveStartTimeOfDay = schedule.StartTime
			};
			monthlyRelativeSchedule.Create();
		}

        /// <summary>
        /// Create a schedule that repeats every hour at a certain minute offset from the hour.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <param name="schedule">The schedule.</param>
        /// <param name="parentScheduleName">Name of the parent schedule.</param>
        private static void CreateHourlySchedule(Job job, SubscriptionSchedule schedule, string parentScheduleName)
		{
			string scheduleForHourlyJobName = string.Format(HourlyScheduleName, parentScheduleName);
			// A daily schedule with an hourly sub-day interval of 1 fires every hour of every day.
			var hourlySchedule = new JobSchedule(job, scheduleForHourlyJobName)
			{
				FrequencyTypes = FrequencyTypes.Daily,
				FrequencySubDayTypes = FrequencySubDayTypes.Hour,
                FrequencyInterval = 1,
                FrequencySubDayInterval = 1,
			};
		    var now = DateTime.Now;
		    // Strips the time, so the schedule is active from midnight of the day it is saved.
		    var todayDateTime = new DateTime(now.Year, now.Month, now.Day);
		    hourlySchedule.ActiveStartDate = todayDateTime;

            int minutePastTheHour = ConvertHourlyFrequencyToMinuteOffset(schedule.Hourly);
            // QuarterPast gives 15, a start of 00:15, and so runs at 00:15, 01:15, 02:15 and
            // onward.
            var startTime = new TimeSpan(0, minutePastTheHour, 0);
            hourlySchedule.ActiveStartTimeOfDay = startTime;

            hourlySchedule.Create();
		}

		private static int ConvertRelativeWeekday(DayOfWeek day)
		{
			/*
				0	= Sunday
				1	= Monday
				2	= Tuesday
				3	= Wednesday
				4	= Thursday
				5	= Friday
				6	= Saturday
			 */
			int result;
			int convertedDay = (int)day;
			// Shifts DayOfWeek's 0..6 to 1..7, so Tuesday (2) becomes 3;
			// ConvertToSubsscriptionWeekDay reverses it.
			result = convertedDay + 1;

			return result;
		}

		private static DayOfWeek ConvertToSubsscriptionWeekDay(int relativeWeekDay)
		{
			// Values 1..7 map back by subtracting one, so 3 gives Tuesday; any other value returns
			// the current thread culture's first day of week, which varies with culture.
			switch(relativeWeekDay)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
					return (DayOfWeek)(relativeWeekDay - 1);
				default:
					return Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
			}
			
		}

		private static int ConvertWeekday(DayOfWeek day)
		{
			/*
				public enum WeekDays
				{
					Sunday = 1,
					Monday = 2,
					Tuesday = 4,
					Wednesday = 8,
					Thursday = 16,
					Friday = 32,
					Saturday = 64
				}

				0 = Sunday, 1 = Monday, 2 = Tuesday, 3 = Wednesday, 4 = Thursday, 5 = Friday, 6 = Saturday
			 */
			WeekDays weekday = WeekDays.Monday;

			// Maps each weekday to its single WeekDays bit, so Thursday becomes 16; the Monday
			// default applies only to values outside the enum.
			switch (day)
			{
				case DayOfWeek.Sunday:
					weekday = WeekDays.Sunday;
					break;
				case DayOfWeek.Monday:
					weekday = WeekDays.Monday;
					break;
				case DayOfWeek.Tuesday:
					weekday = WeekDays.Tuesday;
					break;
				case DayOfWeek.Wednesday:
					weekday = WeekDays.Wednesday;
					break;
				case DayOfWeek.Thursday:
					weekday = WeekDays.Thursday;
					break;
				case DayOfWeek.Friday:
					weekday = WeekDays.Friday;
					break;
				case DayOfWeek.Saturday:
					weekday = WeekDays.Saturday;
					break;
			}

			return Convert.ToInt32(weekday);
		}

		private static DayOfWeek ConvertWeekday(WeekDays day)
		{
			var weekday = DayOfWeek.Monday;

			// A WeekDays value that is not one listed day, such as 3 for Sunday plus Monday,
			// matches no case and yields Monday.
			switch (day)
			{
				case WeekDays.Sunday:
					weekday = DayOfWeek.Sunday;
					break;
				case WeekDays.Monday:
					weekday = DayOfWeek.Monday;
					break;
				case WeekDays.Tuesday:
					weekday = DayOfWeek.Tuesday;
					break;
				case WeekDays.Wednesday:
					weekday = DayOfWeek.Wednesday;
					break;
				case WeekDays.Thursday:
					weekday = DayOfWeek.Thursday;
					break;
				case WeekDays.Friday:
					weekday = DayOfWeek.Friday;
					break;
				case WeekDays.Saturday:
					weekday = DayOfWeek.Saturday;
					break;
			}

			return weekday;
		}

		private static FrequencyRelativeIntervals ConvertWeekOfMonth(SubscriptionSchedule.MonthlyRelativeFrequencyType weekOfMonth)
		{
			FrequencyRelativeIntervals result = FrequencyRelativeIntervals.First;

			// Any value without a case keeps the First default; the overload below performs the
			// reverse mapping.
			switch (weekOfMonth)
			{
				case SubscriptionSchedule.MonthlyRelativeFrequencyType.First:
					result = FrequencyRelativeIntervals.First;
					break;
				case SubscriptionSchedule.MonthlyRelativeFrequencyType.Second:
					result = FrequencyRelativeIntervals.Second;
					break;
				case SubscriptionSchedule.MonthlyRelativeFrequencyType.Third:
					result = FrequencyRelativeIntervals.Third;
					break;
				case SubscriptionSchedule.MonthlyRelativeFrequencyType.Fourth:
					result = FrequencyRelativeIntervals.Fourth;
					break;
				case SubscriptionSchedule.MonthlyRelativeFrequencyType.Last:
					result = FrequencyRelativeIntervals.Last;
					break;
			}

			return result;
		}
		
		private static SubscriptionSchedule.MonthlyRelativeFrequencyType ConvertWeekOfMonth(FrequencyRelativeIntervals weekOfMonth)
		{
			SubscriptionSchedule.MonthlyRelativeFrequencyType result = SubscriptionSchedule.MonthlyRelativeFrequencyType.First;

			// Mirror of the mapping above; unmatched values also fall back to First.
			switch (weekOfMonth)
			{
				case FrequencyRelativeIntervals.First:
					result = SubscriptionSchedule.MonthlyRelativeFrequencyType.First;
					break;
				case FrequencyRelativeIntervals.Second:
					result = SubscriptionSchedule.MonthlyRelativeFrequencyType.Second;
					break;
				case FrequencyRelativeIntervals.Third:
					result = SubscriptionSchedule.MonthlyRelativeFrequencyType.Third;
					break;
				case FrequencyRelativeIntervals.Fourth:
					result = SubscriptionSchedule.MonthlyRelativeFrequencyType.Fourth;
					break;
				case FrequencyRelativeIntervals.Last:
					result = SubscriptionSchedule.MonthlyRelativeFrequencyType.Last;
					break;
			}

			return result;
		}

		private Job GetJob(string jobName)
		{
			try
			{
				// Opens a new connection per lookup; callers treat a null result as no job with
				// that name.
				JobServer jobServer = GetSqlJobServer();
				return jobServer.Jobs[jobName];
			}
			catch (Exception exc)
			{
				// Server or connection failures are wrapped here, then wrapped again by the public
				// caller.
				throw new Exception("Error loading SQL Agent job", exc);
			}
		}

		private static void SetSchedule(SubscriptionSchedule subscriptionSchedule, JobSchedule jobSchedule)
		{
			// Daily covers both daily and hourly schedules; any type without a case throws,
			// failing the whole read.
			switch (jobSchedule.FrequencyTypes)
			{
				case FrequencyTypes.Daily:
					SetDailySchedule(subscriptionSchedule, jobSchedule);
					break;
				case FrequencyTypes.Weekly:
					SetWeeklySchedule(subscriptionSchedule, jobSchedule);
					break;
				case FrequencyTypes.Monthly:
					SetMonthlySchedule(subscriptionSchedule, jobSchedule);
					break;
				case FrequencyTypes.MonthlyRelative:
					SetMonthlyRelative(subscriptionSchedule, jobSchedule);
					break;
				case FrequencyTypes.OneTime:
					SetOnceSchedule(subscriptionSchedule, jobSchedule);
					break;
				default:
					throw new Exception("Frequency type not recognized");
			}
				
		}

		private static void SetOnceSchedule(SubscriptionSchedule subscriptionSchedule, JobSchedule jobSchedule)
		{
			// A name containing the alarm marker means OnAlarm with no start time; any other
			// one-time schedule is Once.
			if(jobSchedule.Name.Contains(AlarmScheduleName)) 
			{
				subscriptionSchedule.Frequency = SubscriptionSchedule.FrequencyType.OnAlarm;
			}
			else
			{
				subscriptionSchedule.Frequency = SubscriptionSchedule.FrequencyType.Once;
				// Date ticks plus time-of-day ticks rebuild the single moment that
				// CreateOnceSchedule split into date and time.
				subscriptionSchedule.StartTime = new TimeSpan(jobSchedule.ActiveStartDate.Ticks + jobSchedule.ActiveStartTimeOfDay.Ticks);
			}
		}

		private static void SetDailySchedule(SubscriptionSchedule subscriptionSchedule, JobSchedule jobSchedule)
		{
			// An hourly sub-day type marks schedules made by CreateHourlySchedule; anything else
			// reads as Daily.
			if (jobSchedule.FrequencySubDayTypes == FrequencySubDayTypes.Hour)
			{
				subscriptionSchedule.Frequency = SubscriptionSchedule.FrequencyType.Hourly;
				subscriptionSchedule.Hourly = ConvertStartTimeToHourlyFrequency(jobSchedule.ActiveStartTimeOfDay);
			}
			else
			{
				subscriptionSchedule.Frequency = SubscriptionSchedule.FrequencyType.Daily;
			}
			subscriptionSchedule.StartTime = new TimeSpan(jobSchedule.ActiveStartDate.Ticks + jobSchedule.ActiveStartTimeOfDay.Ticks);
		}

		private static void SetWeeklySchedule(SubscriptionSchedule subscriptionSchedule, JobSchedule jobSchedule)
		{
			subscriptionSchedule.Frequency = SubscriptionSchedule.FrequencyType.Weekly;
			subscriptionSchedule.Day = ConvertWeekday(ConvertFrequencyIntervalToWeekDay(jobSchedule));
			subscriptionSchedule.StartTime = new TimeSpan(jobSchedule.ActiveStartDate.Ticks + jobSchedule.ActiveStartTimeOfDay.Ticks);
		}

		private static void SetMonthlySchedule(SubscriptionSchedule subscriptionSchedule, JobSchedule jobSchedule)
		{
			subscriptionSchedule.Frequency = SubscriptionSchedule.FrequencyType.Monthly;
			// Adds rather than replaces, so several monthly day schedules on one job collect their
			// days into one list.
			subscriptionSchedule.CalendarDays.Add(jobSchedule.FrequencyInterval);
			subscriptionSchedule.StartTime = new TimeSpan(jobSchedule.ActiveStartDate.Ticks + jobSchedule.ActiveStartTimeOfDay.Ticks);
		}

		private static void SetMonthlyRelative(SubscriptionSchedule subscriptionSchedule, JobSchedule jobSchedule)
		{
			subscriptionSchedule.Frequency = SubscriptionSchedule.FrequencyType.MonthlyRelative;
			subscriptionSchedule.MonthlyRelativeFrequency = ConvertWeekOfMonth(jobSchedule.FrequencyRelativeIntervals);
			// The relative weekday 1..7 is mapped back to DayOfWeek, with other values falling to
			// the culture's first day.
			subscriptionSchedule.Day = ConvertToSubsscriptionWeekDay(jobSchedule.FrequencyInterval);
			subscriptionSchedule.StartTime = new TimeSpan(jobSchedule.ActiveStartDate.Ticks + jobSchedule.ActiveStartTimeOfDay.Ticks);
		}

		private static WeekDays ConvertFrequencyIntervalToWeekDay(JobSchedule jobSchedule)
		{
			/*
				0 = Sunday, 1 = Monday, 2 = Tuesday, 3 = Wednesday, 4 = Thursday, 5 = Friday, 6 = Saturday
				----- vs -----
				public enum WeekDays
				{
					Sunday = 1,
					Monday = 2,
					Tuesday = 4,
					Wednesday = 8,
					Thursday = 16,
					Friday = 32,
					Saturday = 64
				}
			 */
		    int frequencyInterval = jobSchedule.FrequencyInterval;
			// Casts the raw interval to WeekDays unchecked, so 32 becomes Friday and 3 becomes an
			// unnamed combined value.
			var dayOfWeek = ((Enum.ToObject(typeof(WeekDays), frequencyInterval)));
			return (WeekDays)dayOfWeek;
		}

		private static int ConvertHourlyFrequencyToMinuteOffset(SubscriptionSchedule.HourlyFrequency hourlyFrequency)
		{
			// Only the four named offsets are accepted; any other value throws.
			switch (hourlyFrequency)
			{
				case SubscriptionSchedule.HourlyFrequency.OnTheHour:
					return OnTheHour;
				case SubscriptionSchedule.HourlyFrequency.QuarterPast:
					return QuarterPast;
				case SubscriptionSchedule.HourlyFrequency.HalfPast:
					return HalfPast;
				case SubscriptionSchedule.HourlyFrequency.QuarterTo:
					return QuarterTo;
				default:
					throw new Exception(HourlyFrequencyNotFound);
			}
		}

		private static SubscriptionSchedule.HourlyFrequency ConvertStartTimeToHourlyFrequency(TimeSpan startTime)
		{
			// Only the minute part is checked and hours are ignored, so 01:30 gives HalfPast and
			// 00:10 throws.
			switch (startTime.Minutes)
			{
				case OnTheHour:
					return SubscriptionSchedule.HourlyFrequency.OnTheHour;
				case QuarterPast:
					return SubscriptionSchedule.HourlyFrequency.QuarterPast;
				case HalfPast:
					return SubscriptionSchedule.HourlyFrequency.HalfPast;
				case QuarterTo:
					return SubscriptionSchedule.HourlyFrequency.QuarterTo;
				default:
					throw new Exception(HourlyFrequencyNotFound);
			}
		}

		#endregion
	}
}
