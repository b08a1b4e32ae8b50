using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ValreNex.Scheduling
{
	/// <summary>
	/// Holds one stored schedule's settings plus run bookkeeping. NextStart is computed from
	/// DateTime.Now as soon as the object is built.
	/// </summary>
	public class Schedule
	{
		private const int SecondsInHour = 3600;
		private const int DaysInWeek = 7;
		private const int MonthsInYear = 12;

		public enum TriggerType
		{
			Start,
			Stop,
			KeepActive,
		}

		public enum Recurrence
		{
			Once,
			Hourly,
            Daily,
            Weekly,
			MonthlyDaysOfWeek, // june 3rd... 
			MonthlyDaysOfMonth, // 3rd day of each month
			MonthlyByCalendarDay, // listed calendar days of each month, stored as MonthlyDaysOfMonth
			MonthlyRelative = MonthlyDaysOfWeek,
			Monthly = MonthlyDaysOfMonth,
		}

		private String m_Name;
		private Int32 m_Id;
        private Boolean m_Enabled;
		private ScheduleState m_State;

		private Recurrence m_RecurrenceType;
		private DateTime m_StartDate;
        private TimeSpan m_StartTime;
        private TimeSpan m_EndTime;
		private Int32 m_RecurDateFreq;
		private Int32 m_RecurDateOffset;
        private Int32 m_RecurDateDuration;
		/// <summary>
		/// Also read as 0 = last week of the month and 1 to 4 = nth week, for MonthlyDaysOfWeek.
		/// </summary>
		private Int32 m_Week; // for nth weekdays of month

		/// <summary>
		/// Kept sorted ascending; DaysString and ListsEqual depend on that order.
		/// </summary>
		private List<Int32> m_Days;

		// Book-keeping data (private)
		private Int64 m_Cookie;

		private DateTime m_LastStart;
		private DateTime m_NextStart; 

		/// <summary>
		/// Snapshot of the settings as of the last Operate. It stays null until the first call, so
		/// that call always counts as a change and never triggers.
		/// </summary>
		private Schedule m_ScheduleHold;

		public String Name
		{
			get { return m_Name; }
            set { m_Name = value; }
		}

		public Int32 Id
		{
			get { return m_Id; }
            set { m_Id = value; }
		}

		public Boolean Enabled
		{
			get { return m_Enabled; }
            set { m_Enabled = value; }
		}

		public ScheduleState State
		{
			get { return m_State; }
            set { m_State = value; }
		}

		public Recurrence RecurrenceType
		{
			get { return m_RecurrenceType; }
            set { m_RecurrenceType = value; }
		}

		public DateTime StartDate
		{
			get { return m_StartDate; }
            set { m_StartDate = value; }
		}

		public TimeSpan StartTime
		{
			get { return m_StartTime; }
            set { m_StartTime = value; }
		}

		public TimeSpan EndTime
		{
			get { return m_EndTime; }
            set { m_EndTime = value; }
		}

		public Int32 RecurDateFreq
		{
			get { return m_RecurDateFreq; }
            set { m_RecurDateFreq = value; }
		}

		public Int32 RecurDateOffset
		{
			get { return m_RecurDateOffset; }
            set { m_RecurDateOffset = value; }
		}

		public Int32 RecurDateDuration
		{
			get { return m_RecurDateDuration; }
            set { m_RecurDateDuration = value; }
		}

		public Int32 Week
		{
			get { return m_Week; }
            set { m_Week = value; }
		}

		public IList<Int32> Days
		{
			get { return m_Days; }
		}

		public DateTime LastStart
		{
			get { return m_LastStart; }
		}

		public DateTime NextStart
		{
			get { return m_NextStart; }
		}

		public Int64 Cookie
		{
			get { return m_Cookie; }
            set { m_Cookie = value; }
		}

		// Used by NOM. Keep class as not dependent as possible on NOM.
		public static DateTime MinDateValue
		{
			get { return NomAccessor.MinDateValue; }
		}
		public static DateTime MaxDateValue
		{
			get { return NomAccessor.MaxDateValue; }
		}

		public Schedule ( String name, Int32 id,
			Boolean enabled, ScheduleState state,
			Recurrence recurrence, DateTime startDate,
			TimeSpan startTime, TimeSpan endTime,
			Int32 recurDateFreq, Int32 recurDateOffset,
            Int32 recurDateDuration, Int32 week, IList<Int32> days )
        {
			m_Id = id;
			m_Name = name;
            m_Enabled = enabled;
            m_State = state;
			m_RecurrenceType = recurrence;
			m_StartDate = startDate;
			m_StartTime = startTime;
			m_EndTime = endTime;
			m_RecurDateFreq = recurDateFreq;
			m_RecurDateOffset = recurDateOffset;
            m_RecurDateDuration = recurDateDuration;
			m_Week = week;
			// Copied and sorted so later edits to the caller's list have no effect. A null list
			// stays null.
			m_Days = CloneAndSortList(days);
			
            // MinValue means never started. MaxValue means never due until UpdateTriggerTime sets
            // a real time.
            m_LastStart = DateTime.MinValue;
			m_NextStart = DateTime.MaxValue;

			UpdateTriggerTime(DateTime.Now);
		}

		public Schedule ( String name, Int32 id, bool enabled, String state,
			Recurrence recurrence, DateTime startDate, TimeSpan startTime, 
			TimeSpan endTime, Int32 recurDateFreq, Int32 recurDateOffset,
			Int32 recurDateDuration, Int32 week, String days ) 
			: 
			this ( name, id, enabled, ParseState ( state ), recurrence, startDate, startTime, 
				   endTime, recurDateFreq, recurDateOffset, recurDateDuration, week, ParseList ( days ) )
		{ }

		public Schedule(Schedule other)
			: this(other.Name, other.Id, other.Enabled, other.State,
				other.RecurrenceType, other.StartDate, other.StartTime, other.EndTime,
				other.RecurDateFreq, other.RecurDateOffset, other.RecurDateDuration, other.Week,
				other.Days)
		{}

		/// <summary>
		/// Accepts numbers and "a-b" ranges split by spaces or commas. Duplicates are dropped and
		/// order is kept; the constructor sorts. For example "5, 1-3,2" gives [5,1,2,3]. Null or
		/// empty gives an empty list. A non-number throws FormatException.
		/// </summary>
		private static IList<Int32> ParseList(String days)
		{
			List<Int32> rList = new List<Int32>();
			
			if (days != null && days.Length > 0)
			{
				String[] daysList = days.Split(new Char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

				foreach (String day in daysList)
				{
					if (day.Contains("-"))
					{
						AddRangeToList(day, rList);
					}
					else
					{
						Int32 val = Convert.ToInt32(day, CultureInfo.InvariantCulture);

						if (!rList.Contains(val))
						{
							rList.Add(val);
						}
					}
				}
			}

			return rList; 
		}

		private static ScheduleState ParseState(String state)
		{
			// The string overload of IsDefined matches names only, case-sensitive, so a numeric
			// string such as "1" is rejected.
			if (!Enum.IsDefined(typeof(ScheduleState), state))
			{
				throw new InvalidOperationException(String.Format("Invalid schedule state '{0}'", state));
			}

			// IsDefined validated state, don't need to worry about potential ArgumentException
			return (ScheduleState)Enum.Parse(typeof(ScheduleState), state);
		}

		/// <summary>
		/// "3-5" adds 3, 4 and 5. A start above the end adds nothing. A range with one side missing
		/// yields a single part and throws IndexOutOfRangeException.
		/// </summary>
		private static void AddRangeToList(String dayRange, IList<Int32> list)
		{
			String[] days = dayRange.Split(new Char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

			Int32 start = Convert.ToInt32(days[0], CultureInfo.InvariantCulture);
			Int32 end = Convert.ToInt32(days[1], CultureInfo.InvariantCulture);

			for (Int32 day = start; day <= end; day++)
			{
				if (!list.Contains(day))
				{
					list.Add(day);
				}
			}
		}

		/// <summary>
		/// Null returns null, not an empty list.
		/// </summary>
		private static List<Int32> CloneAndSortList(IList<Int32> other)
		{
			List<Int32> list = null;
			if (other != null)
			{
				Int32 count = other.Count;
				list = new List<Int32>(count);
				list.AddRange(other);
				list.Sort();
			}
			return list;
		}

		/// <summary>
		/// Turns the sorted days back into ParseList's format. Runs of three or more become "a-b",
		/// pairs are written out, and singles stay as they are. For example [1,2,3,5,6,9] gives
		/// "1-3, 5, 6, 9".
		/// </summary>
		public String DaysString
		{
			get
			{
				Int32 numDays = m_Days.Count;
				if (numDays < 1)
				{
					return String.Empty;
				}
				StringBuilder stringBuilder = new StringBuilder(numDays * 3);
				
				// We know that the days list is sorted, so represent the list
				// as a list of routes, separated by commas. Each route will be
				// represented as a range; if we only have 1, no need for commas
				// (i.e, sunday runs from 1-1, write it as 1 instead).
				List<Int32> route = new List<Int32>();
				Int32 clusterNumber = 0;
				for (int i = 0; i < numDays; i++)
				{
					route.Add(m_Days[i]);
					// The end-of-list test comes first, so m_Days[i + 1] is never read past the
					// end.
					if (i == numDays - 1 || m_Days[i + 1] != m_Days[i] + 1)
					{
						FlushCluster(stringBuilder, route, clusterNumber++);
						if (i < numDays - 1)
						{
							route = new List<Int32>();
						}
					}
				}

				return stringBuilder.ToString();
			}
		}

		private static void FlushCluster(StringBuilder sb, List<Int32> cluster, Int32 clusterNumber)
		{
			if (clusterNumber > 0)
			{
				sb.Append(',');
				sb.Append(' ');
			}

			sb.Append(cluster[0].ToString(CultureInfo.InvariantCulture));

			Int32 numDays = cluster.Count;
			if (numDays > 1)
			{
				cluster.Sort();
				// only 2, don't add a '-', just add the next
				if (numDays == 2)
				{
					sb.Append(',');
					sb.Append(' ');
					sb.Append(cluster[1].ToString(CultureInfo.InvariantCulture));
				}
				else // n > 2, add a range
				{
					sb.Append('-');
					sb.Append(cluster[numDays - 1].ToString(CultureInfo.InvariantCulture));
				}
			}
		} // end FlushCluster

		#region Schedule Operations
		// Public schedule interface.
		internal Trigger Operate()
		{
			Trigger trigger = null;

			DateTime now = DateTime.Now;
			// This must run before the due check because it refreshes the snapshot that later
			// calls compare against.
			if (Changed())
			{
				// If recurrence type, start/endtime, or startdate were changed,
				// we need to update the next trigger time; that is, our trigger
				// time is now distinctly different; a call to operate may get
				// it in this function rather than in the update/add method
				// depending on how the scheduler was setup, so we need to make
				// the call here.
				UpdateTriggerTime(now);
			}
			else if (Enabled && now > NextStart)
			{
				// Recomputing from now gives a time at or after now, so the same moment cannot
				// fire twice.
				UpdateOnStart(now);
				trigger = new Trigger(Trigger.ActionType.Start, m_Id);
			}
			return trigger;
		}

		private Boolean Changed()
		{
			bool changed = false;
			if (m_ScheduleHold == null || !ConfigEquals(m_ScheduleHold))
			{
                // initialize the hold
                m_ScheduleHold = new Schedule(this);
                
                // set boolean
				changed = true;
			}

			return changed;
		}

		private void UpdateTriggerTime(DateTime now)
		{
			m_NextStart = CalculateNextTriggerTime(now);
		}

		private void UpdateOnStart(DateTime now)
		{
			m_LastStart = now;
			m_NextStart = CalculateNextTriggerTime(now);
		}
		#endregion

		#region Scheduling Algorithms
		/// <summary>
		/// Later of today and the start date, at StartTime. For example, a past start date with
		/// StartTime 09:00 gives today at 09:00, which may already be earlier than now.
		/// </summary>
		private static DateTime GetBasePoint(DateTime now, DateTime startDate, TimeSpan startTime)
		{
			startDate = startDate.Date;
			DateTime nowDate = now.Date;
			// Where the base point is the maximum of startDate and nowDate
			DateTime basePoint = (nowDate > startDate) ? nowDate : startDate;
			basePoint = basePoint.Add(startTime);

			return basePoint;
		}

		//**************************************************************
		// Determine the next time for this schedule to trigger, given the current time.
		// Each of the recurrence options has a function; here we determine what function to call.
		// Below each of the functions we define is where we'd afford programers the ability to implement their own
		// recurrence options
		private DateTime CalculateNextTriggerTime(DateTime now)
		{
			// Stays MaxValue (never due) for any recurrence not handled below.
			DateTime nextTriggerTime = DateTime.MaxValue;

			if (RecurrenceType == Recurrence.Once)
			{
				nextTriggerTime = CalculateOnceTrigger ( now, StartDate, StartTime );
			}
			else if (RecurrenceType == Recurrence.Hourly)
			{
				nextTriggerTime = CalculateNextHourlyTrigger ( now, StartDate, StartTime );
			}
			else
			{
				DateTime basePoint = GetBasePoint(now, StartDate, StartTime);
				// these Recurrence options are for schedules like "Every tuesday"
				switch (RecurrenceType)
				{
					case Recurrence.Daily:
						nextTriggerTime = CalculateNextDailyTrigger(basePoint, now);
						break;
					case Recurrence.Weekly:
						nextTriggerTime = CalculateNextWeeklyTrigger(basePoint, now);
						break;
					case Recurrence.MonthlyDaysOfMonth:
					case Recurrence.MonthlyByCalendarDay:
						nextTriggerTime = CalculateMonthlyDaysOfMonthTrigger(basePoint, now);
						break;
					case Recurrence.MonthlyDaysOfWeek:
						nextTriggerTime = CalculateMonthlyDaysOfWeekTrigger(basePoint, now);
						break;
				}
			}

			return nextTriggerTime;
		}

		/// <summary>
		/// A start exactly equal to now is kept. Anything earlier becomes MaxValue, so a one-time
		/// schedule fires at most once.
		/// </summary>
		private static DateTime CalculateOnceTrigger(DateTime now, DateTime startDate, TimeSpan startTime)
		{
			DateTime nextTriggerTime = startDate.Date.Add(startTime);

			if (nextTriggerTime < now )
			{
				nextTriggerTime = DateTime.MaxValue;
			}

			return nextTriggerTime;
		}

		private DateTime CalculateMonthlyDaysOfWeekTrigger(DateTime basePoint, DateTime now)
		{
			// Only Days[0] is used, as a DayOfWeek number (0 = Sunday). At most one month ahead is
			// tried.
			if (Days == null || Days.Count < 1 || Week < 0 || Week > 4)
			{
				return DateTime.MaxValue; // 'tis impossible
			}

			DateTime triggerTime = GetDayOfWeekThisMonth(basePoint, Days, Week);

			if (triggerTime < now)
			{
				basePoint = basePoint.AddMonths(1);

				// Call again using the next month.
				triggerTime = GetDayOfWeekThisMonth(basePoint, Days, Week);
			}

			return triggerTime;
		}

		/// <summary>
		/// Picks the earliest next occurrence of any listed day, as an offset from basePoint.
		/// </summary>
		private DateTime CalculateMonthlyDaysOfMonthTrigger(DateTime basePoint, DateTime now)
		{
			if (Days == null || Days.Count < 1)
			{
				return DateTime.MaxValue; // 'tis impossible
			}

			// Days is non-empty here, so this starting value is always replaced.
			Int64 minTicksFromNow = Int64.MaxValue;
			foreach (Int32 day in Days)
			{
				Int64 ticksThisDay = GetTicksLeftDayOfMonth(basePoint, now, day);
				if (ticksThisDay < minTicksFromNow) { minTicksFromNow = ticksThisDay; }
			}

			DateTime triggerTime = basePoint.AddTicks(minTicksFromNow);
			return triggerTime;
		}

		/// <summary>
		/// Days use DayOfWeek numbers (0 = Sunday to 6 = Saturday). For example, basePoint
		/// Wednesday 09:00 with day 1 gives that week's Monday, which has passed, so the following
		/// Monday at 09:00.
		/// </summary>
		private DateTime CalculateNextWeeklyTrigger(DateTime basePoint, DateTime now)
		{
			if (Days == null || Days.Count < 1)
			{
				return DateTime.MaxValue; // 'tis impossible
			}

			Int64 minTicksFromNow = Int64.MaxValue;
			foreach (Int32 day in Days)
			{
				Int64 ticksThisDay = GetTicksLeftWeekday(basePoint, now, day);
				if (ticksThisDay < minTicksFromNow) { minTicksFromNow = ticksThisDay; }
			}

			DateTime triggerTime = basePoint.AddTicks(minTicksFromNow);

			return triggerTime;
		}

		/// <summary>
		/// Never more than one day past basePoint. A future start date is returned unchanged.
		/// </summary>
		private static DateTime CalculateNextDailyTrigger(DateTime basePoint, DateTime now)
		{
			DateTime triggerTime = basePoint;

			// For daily, we only need to move triggerTime to tomorrow
			// if we're past the startTime today; that is, we know that
			// we must keep active today, so we don't need to be
			// triggered again until tomorrow.
			if (triggerTime < now)
			{
				triggerTime = triggerTime.AddDays(1.0);
			}

			return triggerTime;
		}

		/// <summary>
		/// Only the minutes of StartTime count; its hours and seconds are ignored. For example, now
		/// 10:47 with StartTime 09:15 gives 10:15, which has passed, so 11:15.
		/// </summary>
		private static DateTime CalculateNextHourlyTrigger(DateTime now, DateTime startDate, TimeSpan startTime)
		{
			//
			// The maximum of 'now' & 'startDate' is the basepoint
			//

			DateTime basePoint = (now > startDate) ? now : startDate;
			Int32 currentHour = basePoint.TimeOfDay.Hours;
			Int32 desiredHourMinute = startTime.Minutes;

			DateTime nextTime = basePoint.Date;
			nextTime = nextTime.AddHours(currentHour);
			nextTime = nextTime.AddMinutes(desiredHourMinute);

            if (nextTime < now)
            {
                nextTime = nextTime.AddHours(1.0);
            }

			return nextTime;
		}

		// Get the date of the first day in the days list, in the nth week
		// of the month given by the basePoint date. week is 0 to indicate
		// week = last. 
		// for monthly nth weekdays
		private static DateTime GetDayOfWeekThisMonth(DateTime basePoint, IList<Int32> days, Int32 week)
		{
			// Get day of week requested.
			Int32 day = days[0]; // There should only be one.

			// Reset day to the first day in this month
			DateTime nextTime;
			// Moves to the 1st of the month and keeps the time of day.
			Int32 offsetDay = -basePoint.Day + 1;
			nextTime = basePoint.AddDays(offsetDay);

			// Find day of week first day of month is on. Subtract if > day.
			Int32 dayOfWeek = (Int32)nextTime.DayOfWeek;
			DateTime tempDay = nextTime;
			// For example, a month starting on Thursday (4) and day 2 (Tuesday) gives -2 + 7 = 5,
			// so the 6th.
			Int32 daysUntilTrigger = day - dayOfWeek;

			if (daysUntilTrigger < 0)
			{
				daysUntilTrigger += DaysInWeek;
			}

			tempDay = tempDay.AddDays(daysUntilTrigger);

			// "Last" jumps four weeks and steps back one if that leaves the month. A first Tuesday
			// on the 6th gives the 34th, which falls in the next month, so the 27th. A first
			// Tuesday on the 1st gives the 29th.
			if (week > 0)
			{
				// add 0 to 3 full weeks
				tempDay = tempDay.AddDays((week - 1) * DaysInWeek);
			}
			else
			{
				int startMonth = tempDay.Month;
				tempDay = tempDay.AddDays(DaysInWeek * 4);
				// past the end of the month, go back a week
				if (tempDay.Month != startMonth)
				{
					tempDay = tempDay.AddDays(-DaysInWeek);
				}
			}

			return tempDay;
		}

		// Get weekdays relative to last sunday of the base point.
		private static Int64 GetTicksLeftWeekday(DateTime basePoint, DateTime now, Int32 day)
		{
			// The Sunday keeps basePoint's time of day, so day 0 to 6 lands at StartTime.
			DateTime lastSunday = GetLastSunday(basePoint);
			DateTime triggerTime = lastSunday.AddDays(day);

			if (triggerTime < now)
			{
				triggerTime = triggerTime.AddDays(DaysInWeek);
			}

			// Measured from basePoint, not from now; the caller adds it back to basePoint.
			Int64 ticksFromNow = triggerTime.Ticks - basePoint.Ticks;

			return ticksFromNow;
		}

		// Get the date of the last sunday given refer's date, keeping its time of day.
		private static DateTime GetLastSunday(DateTime refer)
		{
			DateTime sunday = refer;
			DayOfWeek dow = sunday.DayOfWeek;
			Int32 offset = (Int32)dow * -1;
			sunday = sunday.AddDays(offset);

			return sunday;
		}

		// Get the date of a day in this months days list.
		private static Int64 GetTicksLeftDayOfMonth(DateTime basePoint, DateTime now, Int32 day)
		{
			Int32 offsetDay = -basePoint.Day + 1;
			DateTime firstDay = basePoint.AddDays(offsetDay);
			// day - 1 is added to the 1st, so a day past the month's end spills into the next
			// month. For example, 31 in a 30-day month gives the 1st.
			DateTime triggerDate = firstDay.AddDays(day - 1);

			// Assumes that every month has at least 28 days; true of all
			// but Feb. Leap years cause all kinds of issues; don't put
			// a schedule on the 30th day.
			if (triggerDate < now)
			{
				triggerDate = triggerDate.AddMonths(1);
			}

			// At most two one-month steps are taken.
			if (triggerDate < now)
			{
				triggerDate = triggerDate.AddMonths(1);
			}

			Int64 ticksFromNow = triggerDate.Ticks - basePoint.Ticks;
			return ticksFromNow;
		}

		/// <summary>
		/// Order-sensitive, so equal sets match only because both lists are kept sorted. Two nulls
		/// are equal.
		/// </summary>
		private static bool ListsEqual(IList<Int32> one, IList<Int32> other)
		{
			if (one == other)
			{
				return true;
			}

			if (one != null)
			{
				if (other == null)
				{
					return false;
				}
				if (one.Count != other.Count)
				{
					return false;
				}
				for (int i = 0; i < one.Count; i++)
				{
					if (one[i] != other[i])
					{
						return false;
					}
				}
			}
			else
			{
				if (other != null)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Only these fields count as a change. EndTime, frequency, offset and duration edits do
		/// not recompute NextStart.
		/// </summary>
		private Boolean ConfigEquals(Schedule other)
		{
			if (Enabled != other.Enabled)
			{
				return false;
			}
			if (RecurrenceType != other.RecurrenceType)
			{
				return false;
			}
			if (StartDate != other.StartDate)
			{
				return false;
			}
			if (StartTime != other.StartTime)
			{
				return false;
			}
			if (Week != other.Week)
			{
				return false;
			}
			if (!ListsEqual(Days, other.Days))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Clamps into the range NomAccessor accepts.
		/// </summary>
		public static DateTime LimitDateRange(DateTime date)
		{
			DateTime calculatedDate = date;

			if (calculatedDate > MaxDateValue)
			{
				calculatedDate = MaxDateValue;
			}
			else if (calculatedDate < MinDateValue)
			{
				calculatedDate = MinDateValue;
			}

			return calculatedDate;
		}

		/// <summary>
		/// Copies exactly the fields ConfigEquals compares, plus Id. Last and next start times are
		/// kept, and the next Operate sees the difference and recomputes.
		/// </summary>
		internal void UpdateProperties(Schedule other)
		{
			Enabled = other.Enabled;
			RecurrenceType = other.RecurrenceType;
			StartDate = other.StartDate;
			StartTime = other.StartTime;
			Week = other.Week;
			m_Days = CloneAndSortList(other.Days);
			m_Id= other.Id;
		}
		#endregion

        #region Schedule State Machine

        // Calculate the state of the schedule by applying the start time and the recurdateinfo
        // to determine if this schedule is in a transitioning state or a steady state. i.e. is
        // it going to be activated/deactivated during the next scheduler cycle or was it activated
        // in the last cycle or is it in a scheduler cycle that didn't cause a transitioning event.
		// Then, given the current state and whether or not we're
		// in the acceptable time and date bounds, compute the next state for this schedule.
		public ScheduleState UpdateState()
		{
            // Check if this task or the scheduling interval correspond to a schedule not yet
            // activated or active.
            if (m_State != ScheduleState.Deleted && m_Enabled)
			{
				bool inDateBounds = false;
				bool inTimeBounds = false;

				DateTime now = DateTime.Now;

				// Before StartDate both flags stay false, so an enabled schedule cannot become
				// Active early.
				if ((now - m_StartDate).TotalDays >= 0.0)
				{
                    if (m_RecurrenceType == Schedule.Recurrence.Daily)
                    {
                        // For daily schedules, use what should be the transitioning time of day
                        // to indicate that we're in the schedule 
                        inTimeBounds = this.InTimeBounds(now);
                        // Daily and hourly tie the date flag to the time flag, so they only
                        // alternate between Active and the Invalid states.
                        inDateBounds = inTimeBounds;
                    }
                    else if (m_RecurrenceType == Schedule.Recurrence.Hourly)
                    {
                        inTimeBounds = this.InHourBounds(now);
                        inDateBounds = inTimeBounds;
                    }
                    else
                    {
					
                        // This check for InDateBounds is necessary to cover the situation
                        // where there is only one day of steady state and that day implies
                        // that the scheduler needs to run all day long. Effectively, this just
                        // means that the Start Time never changes for this schedule. As such,
                        // just checking whether the time indicates transitioning, that will
                        // register as a non transitioning state and thus be indicative of a
                        // schedule that isn't active. This logic will pick that up as being
                        // "in bounds" for the steady state to hold, as it should.
                        inTimeBounds = InTimeBounds(now);
                        inDateBounds = InDateBounds(now);	
                     }
				}

                // As above, for the daily and hourly cases, pick the transitioning time
                // as the inTime indicator, so the logic will work properly.
				if (inDateBounds && inTimeBounds) // All times are inclusive.
				{
					// Active is the only state that requires both to be active and either time or date to yield a different state...
					m_State = ScheduleState.Active;
				}
				else
				{
					// A Transition state lasts one call; with the same bounds next time it settles
					// into the matching SteadyState.
					switch (m_State)
					{
							// Different logic required when in each state...
						case ScheduleState.Added:
						case ScheduleState.Active:
							m_State = (inDateBounds ? ScheduleState.InactiveTransition : ScheduleState.InvalidTransition);
							break;

						case ScheduleState.InactiveTransition:
						case ScheduleState.InactiveSteadyState:
							m_State = (inDateBounds ? ScheduleState.InactiveSteadyState : ScheduleState.InvalidTransition);
							break;

						case ScheduleState.InvalidTransition:
						case ScheduleState.InvalidSteadyState:
							m_State = (inDateBounds ? ScheduleState.InactiveTransition : ScheduleState.InvalidSteadyState);
							break;
					}
				}
			}
			else // disabled, moved from enabled to disabled, or deleted.
			{
				// Added, Deleted and InvalidSteadyState are left unchanged here.
				switch (m_State)
				{
						// Same result regardless of whether we're in time bounds, etc., just deactivate now.
					case ScheduleState.Active:
					case ScheduleState.InactiveTransition:
					case ScheduleState.InactiveSteadyState:
						m_State = ScheduleState.InvalidTransition;	// Deleted, disabled, or moved to Active state.
						break;

						// Ditto
					case ScheduleState.InvalidTransition:
						m_State = ScheduleState.InvalidSteadyState;
						break;
				}
			}

			return m_State;
		}

		private bool InDateBounds(DateTime now)
		{
			// Only the end is checked. RelativeStartDate is already moved back so it is not later
			// than now.
			DateTime startDate = RelativeStartDate(now);
			DateTime endDate = RelativeEndDate(startDate);
			return (now <= endDate);
		}

        private bool InHourBounds(DateTime now)
        {
            DateTime startHour = RelativeStartHour(now);
            DateTime endHour = RelativeEndHour(startHour);
            return ( now <= endHour );

        }

		// Yields the number of months between the date of Date1 and the date of
		// Date2. If Date2's # of days > Date1's # of days this value is negative.
		// Values are lossy.
		private static Int64 DateMonthDiff(DateTime Date1, DateTime Date2)
		{
			return Date2.Month - Date1.Month + (MonthsInYear * (Date2.Year - Date1.Year));
		}

		// Yields the number of weeks between the date of Date1 and the date of
		// Date2. If Date2's # of days > Date1's # of days this value is negative.
		// Values are lossy.
		private static Int64 DateWeekDiff(DateTime Date1, DateTime Date2)
		{
			while (Date2.DayOfWeek != DayOfWeek.Sunday)
			{
				Date2 = Date2.AddDays(-1);
			}

			while (Date1.DayOfWeek != DayOfWeek.Sunday)
			{
				Date1 = Date1.AddDays(-1);
			}

			// Both dates sit on Sundays but keep their times, so rounding absorbs the time
			// difference. For example, 2 weeks and 5 hours gives 2.
			return (Int64)Math.Round((Date2 - Date1).TotalDays / 7.0);
		}

		/// <summary>
		/// Start of the current recurrence period. A RecurDateFreq of zero throws
		/// DivideByZeroException. For example, monthly with freq 3 and a start 7 months back gives
		/// 7 / 3 = 2, so 6 months on, then the 1st, then day RecurDateOffset. If that is still in
		/// the future, it steps back 3 months.
		/// </summary>
		private DateTime RelativeStartDate(DateTime now)
		{
			bool weekly = false;
			Int64 monthOrWeekCalendarDiff;
			if (m_RecurrenceType == Schedule.Recurrence.Weekly)
			{
				weekly = true;
				monthOrWeekCalendarDiff = DateWeekDiff(m_StartDate, now);
			}
			else
			{
				monthOrWeekCalendarDiff = DateMonthDiff(m_StartDate, now);
			}

			// Integer division truncates toward zero, so a negative difference moves toward the
			// start date.
			Int64 monthsToAdd = (monthOrWeekCalendarDiff / (Int64)m_RecurDateFreq);
			DateTime relativeStartDate;
			if (weekly)
			{
				relativeStartDate = m_StartDate.AddDays(monthsToAdd * m_RecurDateFreq * 7);
				relativeStartDate = relativeStartDate.AddDays(-1 * (Int64)relativeStartDate.DayOfWeek);
			}
			else
			{
				relativeStartDate = m_StartDate.AddMonths((Int32)(monthsToAdd * m_RecurDateFreq));
				relativeStartDate = relativeStartDate.AddDays(1 - relativeStartDate.Day);
			}

			if (m_RecurrenceType == Schedule.Recurrence.MonthlyDaysOfWeek)
			{
				relativeStartDate = findNSWeekday(relativeStartDate, m_Week, m_RecurDateOffset);
			}
			else
			{
				// RecurDateOffset is 1-based: day of the month, or for weekly the day counted from
				// Sunday = 1.
				relativeStartDate = relativeStartDate.AddDays(m_RecurDateOffset - 1);
			}

			relativeStartDate += m_StartTime;

			// subtract one freq from the start date if this occurs
			// in the future.
			if (relativeStartDate > now)
			{
				if (m_RecurrenceType == Schedule.Recurrence.MonthlyDaysOfWeek)
				{
					// nth weekday of a month really doesn't need any relative starting
					// date, so make stadard date here.
					relativeStartDate = new DateTime(2000, 1, 1);
				}
				else
				{
					if (weekly)
					{
						relativeStartDate = relativeStartDate.AddDays(-1 * (Int64)m_RecurDateFreq * DaysInWeek);
					}
					else
					{
						relativeStartDate = relativeStartDate.AddMonths(-1 * m_RecurDateFreq);
					}
				}
			}

			return relativeStartDate;
		}

		/// <summary>
		/// The duration is in days and inclusive, with zero or less counted as one. For example, a
		/// start on the 5th at 09:00 with duration 3 ends on the 7th at 23:59:59, one day later if
		/// the window crosses midnight.
		/// </summary>
		private DateTime RelativeEndDate(DateTime relativeStartDate)
		{
			Int32 daysDiff = (m_RecurDateDuration - 1);
			// If days to add is < 0, make it zero regardless.
			if (daysDiff < 0)
			{
				daysDiff = 0;
			}
			DateTime tempEndDate = relativeStartDate.AddDays(daysDiff);

			if (m_EndTime < m_StartTime)
			{
				tempEndDate = tempEndDate.AddDays(1);
			}

			// Removing StartTime returns to midnight before the last second of the day is added.
			tempEndDate = tempEndDate - StartTime + new TimeSpan ( 0, 23, 59, 59 );
			return tempEndDate;
		}

		// Assumes that a timeofday = 00:00:00 and that any time
		// within a day in this range makes it a valid time. The
		// schedule window is then [starttimeinsec to endtimeinsec].
		private Boolean InTimeBounds(DateTime now)
		{
			TimeSpan nowTOD = now.TimeOfDay;
			bool time;

			// If StartTime == EndTime we're always in bounds... 
			if (m_StartTime == m_EndTime)
			{
				time = true;
			}
			else
			{
				if (m_EndTime < m_StartTime)
				{
					time = (m_EndTime >= nowTOD || m_StartTime <= nowTOD);
				}
				else
				{
					time = (m_EndTime >= nowTOD && m_StartTime <= nowTOD);
				}
			}
			
			return time;
		}

		/// <summary>
		/// Splits the hour into RecurDateFreq slots of 3600 / freq seconds, shifted by
		/// RecurDateOffset seconds, and returns the latest slot start before now. For example, freq
		/// 4, offset 60 and now 10:40 gives 11:01, then 10:46, then 10:31. With freq 0 the loop
		/// does not run, so the result is the next hour plus the offset.
		/// </summary>
		private DateTime RelativeStartHour(DateTime now)
		{
			Int32 increment = m_RecurDateFreq != 0 ? (SecondsInHour / m_RecurDateFreq) : SecondsInHour;
			// Drop out stuff below seconds
			DateTime analyzeHour = now;
			analyzeHour = analyzeHour.AddSeconds((-1 * now.Second));
			analyzeHour = analyzeHour.AddMinutes((-1 * now.Minute));

			// The final add is to simulate +1 hr when we subtract that whole increment
			// in the following loop.
			analyzeHour = analyzeHour.AddSeconds(SecondsInHour + m_RecurDateOffset);
			
			for (int i = 0 ; i < m_RecurDateFreq ; i++)
			{
				analyzeHour = analyzeHour.AddSeconds(-1 * increment);
				if (now > analyzeHour)
				{
					break;
				}
			}
			return analyzeHour;
		}

		private DateTime RelativeEndHour(DateTime relStartHour)
		{
			// A negative duration makes a zero-length window.
			if (m_RecurDateDuration < 0)
			{
				return relStartHour;
			}
			return relStartHour.AddSeconds(m_RecurDateDuration);
		}

		private DateTime findNSWeekday(DateTime relativeStartDate, Int32 weekNumber, Int32 theWeekDay)
		{
			DateTime temp = relativeStartDate;
			// If there's an extra day due to the freq selection
			// we don't want to add it with RecurDateOffset.
			temp = temp.AddDays(theWeekDay - 1);

			Int64 extraDay = (Int64)relativeStartDate.DayOfWeek;
			if (theWeekDay - 1 < extraDay)
			{
				extraDay -= DaysInWeek;
			}
			temp = temp.AddDays(-1 * extraDay);
			if (weekNumber > 0)
			{
				temp = temp.AddDays((weekNumber - 1 ) * DaysInWeek);
			}
			else
			{
				int startMonth = temp.Month;
				temp = temp.AddDays(DaysInWeek * 4);
				// past the end of the month, go back a week
				if (temp.Month != startMonth)
				{
					temp = temp.AddDays(-DaysInWeek);
				}
			}
			return temp;
		}
		#endregion
	}
}
