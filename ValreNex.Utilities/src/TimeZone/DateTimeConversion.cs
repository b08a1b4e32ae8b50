namespace ValreNex.Utilities.TimeZone
{

	using System;
	
	
	public static class DateTimeConversion
	{
/// <summary>
/// A local time inside a skipped hour does not survive the local-to-UTC-to-local round trip, so it
/// is moved forward an hour at a time until it does. On a day when clocks jump from 02:00 to 03:00,
/// 02:00 becomes 03:00. Times outside a gap return unchanged.
/// </summary>
public static DateTime CorrectForDaylightSavingTimeGap(System.TimeZone timeZone, DateTime dateTime)
		{
			// Correct for Daylight Saving Time gaps by adding 1 hour if the
			// the time falls into a DST zone gap
			DateTime correctedDateTime = dateTime;
			while(correctedDateTime != timeZone.ToLocalTime(timeZone.ToUniversalTime(correctedDateTime)))
			{
				correctedDateTime = correctedDateTime.AddHours(1);
			}

			return correctedDateTime;
		}

		private static DateTime Convert(System.TimeZone timeZone, DateTime dateTime, bool toUTC)
		{
			if(timeZone == null)
			{
				throw new ArgumentNullException("timeZone");
			}

			// pass through min and max values
			if(dateTime == DateTime.MinValue)
			{
				return DateTime.MinValue;
			}
			else if(dateTime == DateTime.MaxValue)
			{
				return DateTime.MaxValue;
			}

			// do a conversion correctly using TimeZone.ToUniversalTime/ToLocalTime
			return toUTC ? timeZone.ToUniversalTime(dateTime) : timeZone.ToLocalTime(dateTime);
		}

		public static DateTime ConvertFromTimeZoneToTimeZone(IONTimeZone sourceTimeZone, DateTime sourceDateTime, IONTimeZone targetTimeZone)
		{
			// Convert to UTC
			DateTime targetDateTimeUtc = sourceTimeZone.ToUniversalTime(sourceDateTime);
			return targetTimeZone.ToLocalTime(targetDateTimeUtc);
		}

		/// <summary>
		/// Rounds a DateTime object to the closest hour.
		/// </summary>
		/// <param name="dateTimeUtc"></param>
		/// <param name="roundForward">When true, the time is rounded forward.  When false the time is rounded backwards.</param>
		/// <returns></returns>
		public static System.DateTime RoundToHour(DateTime dateTimeUtc, bool roundForward)
		{
			// Drops minutes and finer parts and gives Kind Unspecified. From 10:20, rounding
			// forward gives 11:00 and backward gives 10:00. An exact 10:00 is returned both ways.
			DateTime result = new DateTime(dateTimeUtc.Year, dateTimeUtc.Month, dateTimeUtc.Day, dateTimeUtc.Hour, 0, 0);

			if (roundForward && (result < dateTimeUtc))
			{
				result = result.AddHours(1);
			}

			return result;
		}

		/// <summary>
		/// Rounds a DateTime object to the closest midnight where midnight is adjusted for the firstHourOfTheDay parameter.
		/// </summary>
		/// <param name="dateTimeUtc">UTC time</param>
		/// <param name="firstHourOfDay">time of day that is considered midnight</param>
		/// <param name="timeZone">the timezone</param>
		/// <param name="roundForward">When true, the time is rounded forward.  When false the time is rounded backwards.</param>
		/// <returns>The rounded UTC time</returns>
		public static System.DateTime RoundToDay(DateTime dateTimeUtc, int firstHourOfDay, System.TimeZone timeZone, bool roundForward)
		{
			// convert input to local time so we can work with it
			DateTime dateTimeLocal = timeZone.ToLocalTime(dateTimeUtc);

			// get local time at midnight for given day
			DateTime dateTimeLocalMidnight = new DateTime(dateTimeLocal.Year, dateTimeLocal.Month, dateTimeLocal.Day, firstHourOfDay, 0, 0);

			// move to tomorrow for forward roundings in existing day for not returning exact times
			if (roundForward && (dateTimeLocal > dateTimeLocalMidnight))
			{
				// firstHourOfDay must be 0 to 23 or the DateTime constructor throws. With 6, local
				// 05:00 rounds back to 06:00 the previous day and forward to 06:00 the same day.
				// An exact 06:00 stays.
				dateTimeLocalMidnight = dateTimeLocalMidnight.AddDays(1);
			}

			// move to yesterday for backwards roundings in existing day for not returning exact times
			if (!roundForward && (dateTimeLocal < dateTimeLocalMidnight))
			{
				dateTimeLocalMidnight = dateTimeLocalMidnight.AddDays(-1);
			}

			// Correct for Daylight Saving Time gaps by adding 1 hour if the
			// the time falls into a DST zone gap
			dateTimeLocalMidnight = CorrectForDaylightSavingTimeGap(timeZone, dateTimeLocalMidnight);

			// convert back to UTC and return value
			return timeZone.ToUniversalTime(dateTimeLocalMidnight);
		}

		/// <summary>
		/// Rounds a DateTime object to the closest midnight, on the day specified by
		/// firstDayOfMonth.  If firstDayOfMothh is greater than the number of days in
		/// the month, then the last day of the month will be used.
		/// </summary>
		/// <param name="dateTimeUtc"></param>
		/// <param name="firstHourOfDay"></param>
		/// <param name="firstDayOfMonth"></param>
		/// <param name="timeZone">Timezone to use.</param>
		/// <param name="roundForward">When true, the time is rounded forward.  When false the time is rounded backwards.</param>
		/// <returns></returns>
		public static System.DateTime RoundToMonth(DateTime dateTimeUtc, int firstHourOfDay, int firstDayOfMonth, System.TimeZone timeZone, bool roundForward)
		{
			// Convert to local time
			DateTime dateTimeLocal = timeZone.ToLocalTime(dateTimeUtc);

			// Determine the number of days in the month
			int daysInMonth = DateTime.DaysInMonth(dateTimeLocal.Year, dateTimeLocal.Month);

			// Build a local datetime object for what we think is the new time.
			DateTime dateTimeLocalMidnight = new DateTime(dateTimeLocal.Year, dateTimeLocal.Month, firstDayOfMonth <= daysInMonth ? firstDayOfMonth : daysInMonth, firstHourOfDay, 0, 0);

			// Move to next month for forward roundings in existing month for exact times.
			if (roundForward && dateTimeLocal > dateTimeLocalMidnight)
			{
				DateTime nextMonth = dateTimeLocalMidnight.AddMonths(1);
				int daysInNextMonth = DateTime.DaysInMonth(nextMonth.Year, nextMonth.Month);
				// The day is clamped again because AddMonths may have shortened it. With
				// firstDayOfMonth 31, Feb 28 plus a month is Mar 28, rebuilt here as Mar 31.
				dateTimeLocalMidnight = new DateTime(nextMonth.Year, nextMonth.Month, firstDayOfMonth <= daysInNextMonth ? firstDayOfMonth : daysInNextMonth, firstHourOfDay, 0, 0);
			}

			// Move to last month for backward roundings in existing month for exact times.
			if (!roundForward && dateTimeLocal < dateTimeLocalMidnight)
			{
				DateTime previousMonth = dateTimeLocalMidnight.AddMonths(-1);
				int daysInPreviousMonth = DateTime.DaysInMonth(previousMonth.Year, previousMonth.Month);
				dateTimeLocalMidnight = new DateTime(previousMonth.Year, previousMonth.Month, firstDayOfMonth <= daysInPreviousMonth ? firstDayOfMonth : daysInPreviousMonth, firstHourOfDay, 0, 0);
			}

			// Correct for Daylight Saving Time gaps by adding 1 hour if the
			// the time falls into a DST zone gap
			dateTimeLocalMidnight = CorrectForDaylightSavingTimeGap(timeZone, dateTimeLocalMidnight);

			// convert back to UTC and return value
			return timeZone.ToUniversalTime(dateTimeLocalMidnight);
		}
	}
}
