/*
 * Holds a serializable schedule: a frequency with its day, start time, hourly slot, relative week
 * and calendar days, plus a localized one-line description. Both constructors call Initialize for
 * defaults, and XML serialization goes through the public read/write properties under their
 * XmlElement names. Calendar days are kept twice, as the list and as the text last set, and the
 * CalendarDayString getter decides which one to return. Description picks a builder for the
 * current Frequency; each builder reads a format string through CymeviaLocalization and fills in
 * the start time, day or other fields. Nothing is cached, so every read rebuilds the text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using ConfigurationManager.Business.Cymevia.Common.Localization;

namespace ConfigurationManager.Business.Cymevia.Common.Models
{
    [Serializable]
    public class SubscriptionSchedule
    {
        /// <summary>
        /// Values are implicit, so inserting a member before the end would change the numbers of
        /// all members after it.
        /// </summary>
        public enum FrequencyType
        {
            Alarm,
            Once,
            Hourly,
            Daily,
            Weekly,
            Monthly,
            MonthlyRelative,
            Unknown,
            None,
            MonthlyByCalendarDay,
            /// <summary>
            /// OnAlarm is the same value as Alarm, so code cannot tell the two apart.
            /// </summary>
            OnAlarm = Alarm
        }

        /// <summary>
        /// There are only four distinct values, 0 to 3; each Every name is another name for one of
        /// them, for example Every45Min is QuarterTo.
        /// </summary>
        public enum HourlyFrequency
        {
            OnTheHour,
            QuarterPast,
            HalfPast,
            QuarterTo,
            Every15Min = QuarterPast,
            Every30Min = HalfPast,
            Every45Min = QuarterTo,
            Every60Min = OnTheHour
        }

        /// <summary>
        /// First to Last map to 0 to 4, and GetFrequencyWeekMonthlyRelative turns each into a
        /// localized word.
        /// </summary>
        public enum MonthlyRelativeFrequencyType
        {
            First,
            Second,
            Third,
            Fourth,
            Last
        }

        #region HourlyFrequency Labels

        /// <summary>
        /// These are fixed English texts; Description gets its hourly text from resource keys
        /// instead.
        /// </summary>
        public const string HourlyOnTheHour = "On the hour";
        public const string HourlyQuarterPast = "15 Minutes after the hour";
        public const string HourlyHalfPast = "30 Minutes after the hour";
        public const string HourlyQuarterTo = "15 Minutes before the hour";

        #endregion

        #region MonthlyRelative Frequency Labels

        /// <summary>
        /// These are fixed English texts as well; Description uses the MonthlyRelativeFrequency
        /// resource keys.
        /// </summary>
        public const string FrequencyFirst = "First";
        public const string FrequencySecond = "Second";
        public const string FrequencyThird = "Third";
        public const string FrequencyFourth = "Fourth";
        public const string FrequencyLast = "Last";

        #endregion MonthlyRelative Frequency Labels

        #region Constructors

        /// <summary>
        /// XmlSerializer calls this constructor first, so elements missing from the XML keep
        /// Initialize's defaults, including a fresh random ScheduleId and the current time of day.
        /// </summary>
        public SubscriptionSchedule()
        {
            _scheduleId = Guid.NewGuid();

            Initialize();
        }

        public SubscriptionSchedule(Guid scheduleId)
        {
            // Only the id is taken from the caller; Initialize still resets every other field.
            _scheduleId = scheduleId;

            Initialize();
        }

        #endregion Constructors

        #region Properties

        [XmlElement(ElementName = "ScheduleID")]
        public Guid ScheduleId
        {
            get { return _scheduleId; }
            set { _scheduleId = value; }
        }

        [XmlElement(ElementName = "Frequency")]
        public FrequencyType Frequency
        {
            get { return _frequency; }
            set { _frequency = value; }
        }

        /// <summary>
        /// Only the weekly and monthly-relative descriptions read Day.
        /// </summary>
        [XmlElement(ElementName = "Day")]
        public DayOfWeek Day
        {
            get { return _day; }
            set { _day = value; }
        }

        /// <summary>
        /// The value is read as a time of day; a negative value makes the DateTime built from its
        /// ticks throw ArgumentOutOfRangeException when the description is formatted.
        /// </summary>
        [XmlElement(ElementName = "StartTime")]
        public TimeSpan StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        #region CalendarDays

        /// <summary>
        /// This is the live list. Once it no longer matches the text set in CalendarDayString,
        /// CalendarDayString is built from this list.
        /// </summary>
        public IList<int> CalendarDays
        {
            // The live list is returned, so edits through it take effect at once; the
            // CalendarDayString setter swaps in a new list, and a reference taken before that no
            // longer changes the schedule.
            get { return _calendarDays; }
        }

        [XmlElement(ElementName = "CalendarDayString")]
        public string CalendarDayString
        {
            get
            {
                // The text as set wins while the list still matches it. For example, after setting
                // "1-3, 5" this returns "1-3, 5", not "1, 2, 3, 5".
                if (!string.IsNullOrEmpty(_calendarDaysString) &&
                    GetCalendarDaysStringFromList(GetCalendarDaysFromString(_calendarDaysString)) ==
                    GetCalendarDaysStringFromList(_calendarDays)) return _calendarDaysString;
                // Reached when the stored text is empty or no longer matches the list. After
                // setting "1-3, 5" and then adding 7 to CalendarDays, the parsed text gives "1, 2,
                // 3, 5" against "1, 2, 3, 5, 7", so this returns "1, 2, 3, 5, 7".
                return GetCalendarDaysStringFromList(_calendarDays);
            }
            set
            {
                // The text is stored before parsing, so if parsing throws, for example on null or
                // on "1,2", the text changes but the list keeps its old days.
                _calendarDaysString = value;
                _calendarDays = GetCalendarDaysFromString(value);
            }
        }

        #endregion CalendarDays

        /// <summary>
        /// A friendly string describing the schedule, suitable for displaying in the UI.
        /// </summary>
        public string Description
        {
            // Being get-only, Description is skipped by XmlSerializer, and every read rebuilds it.
            get
            {
                return GetScheduleDescription();
            }
        }
 
        /// <summary>
        /// Only the hourly description reads this value.
        /// </summary>
        [XmlElement(ElementName = "Hourly")]
        public HourlyFrequency Hourly
        {
            get { return _hourly; }
            set { _hourly = value; }
        }

        [XmlElement(ElementName = "MonthlyRelativeFrequency")]
        public MonthlyRelativeFrequencyType MonthlyRelativeFrequency
        {
            get { return _monthlyRelativeFrequency; }
            set { _monthlyRelativeFrequency=value; }
        }

        #endregion Properties

        #region Private Members

        private Guid _scheduleId;
        private FrequencyType _frequency;
        private DayOfWeek _day;
        private TimeSpan _startTime;
        /// <summary>
        /// The CalendarDayString setter sets these two fields together, but edits through
        /// CalendarDays change only the list.
        /// </summary>
        private List<int> _calendarDays;
        private string _calendarDaysString;
        private HourlyFrequency _hourly;
        private MonthlyRelativeFrequencyType _monthlyRelativeFrequency;

        private void Initialize()
        {
            _frequency = FrequencyType.Daily;
            // The default follows the current culture's first day of the week, for example Sunday
            // under en-US and Monday under many European cultures.
            _day = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            _monthlyRelativeFrequency = MonthlyRelativeFrequencyType.First;

            // This is local time and keeps its seconds and fractions.
            _startTime = DateTime.Now.TimeOfDay;

            _calendarDays = new List<int>();
            _calendarDaysString = String.Empty;
        }

        /// <summary>
        /// Parses text such as "5, 1-10, 3": 5 goes in, the range adds 1 to 4 and 6 to 10, and the
        /// trailing 3 is already present and skipped. The result keeps insertion order, [5, 1, 2,
        /// 3, 4, 6, 7, 8, 9, 10], and is not sorted.
        /// </summary>
        private static List<int> GetCalendarDaysFromString(string calendarDaysString)
        {
            int nextDay;
            // Tokens must be separated by exactly a comma and a space; "1,2" stays one token and
            // Convert.ToInt32 throws FormatException on it.
            var calendarDayArray = calendarDaysString.Split(new[] {", "}, StringSplitOptions.None);
            var dayList = new List<int>();
            foreach (string nextDayString in calendarDayArray)
            {
                // Empty or blank tokens, such as one left by a trailing ", ", are skipped; other
                // tokens are not trimmed, and Convert.ToInt32 accepts surrounding spaces.
                if (String.IsNullOrEmpty(nextDayString.Trim())) continue;
                if (nextDayString.Contains("-"))
                {
                    // The list built so far is passed in so that the range adds only days not
                    // already present.
                    dayList.AddRange(GetDayListFromRange(nextDayString, dayList));
                }
                else
                {
                    // Days are not checked against 1 to 31, so values such as 0 or 40 are kept as
                    // given.
                    nextDay = Convert.ToInt32(nextDayString);
                    if (!dayList.Contains(nextDay)) dayList.Add(nextDay);
                }
            }

            return dayList;
        }
        /// <summary>
        /// Takes a day range like "1-10" (both days inclusive), and a current day list to check against and splits into
        /// a list of days that don't already exist in the current day list.
        ///   So, if the currentDayList is [1, 2, 5] and the range is 1-10, it will give back [3, 4, 6, 7, 8, 9, 10]
        /// </summary>
        /// <param name="dayRange">A string in the format "{firstDay}-{lastDay}" with inclusive bounds</param>
        /// <param name="currentDayList">The day list to compare against when choosing whether or not to include a day in the returned result.</param>
        private static List<int> GetDayListFromRange(string dayRange, List<int> currentDayList)
        {
            var dayList = new List<int>();
            // Because empty entries are dropped, "3-" leaves a single part and rangeParts[1]
            // throws IndexOutOfRangeException, while in "1-2-3" only the first two parts are used.
            var rangeParts = dayRange.Split(new[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            int firstDay = Convert.ToInt32(rangeParts[0]);
            int lastDay = Convert.ToInt32(rangeParts[1]);
            // A reversed range such as "10-1" runs zero times and adds nothing.
            for (int dayIterator = firstDay; dayIterator <= lastDay; dayIterator++)
            {
                if (!currentDayList.Contains(dayIterator)) dayList.Add(dayIterator);
            }
            
            return dayList;
        }

        /// <summary>
        /// Joins with ", " and never writes ranges: [1, 2, 3, 5] becomes "1, 2, 3, 5", and an empty
        /// list becomes an empty string.
        /// </summary>
        private static string GetCalendarDaysStringFromList(List<int> calendarDayList)
        {
            string calendarDayString = string.Empty;
            const string dayListDelimiter = ", ";
            for (var i = 0; i < calendarDayList.Count; i++)
            {
                calendarDayString += calendarDayList[i];

                if (i < calendarDayList.Count - 1) calendarDayString += dayListDelimiter;
            }

            return calendarDayString;
        }

        private string GetScheduleDescription()
        {
            string scheduleString;
            switch (Frequency)
            {
                case FrequencyType.Daily:
                    scheduleString = GetDailyScheduleString();
                    break;
                case FrequencyType.Weekly:
                    scheduleString = GetWeeklyScheduleString();
                    break;
                case FrequencyType.Monthly:
                // A calendar-day schedule shares the monthly text, which lists CalendarDayString.
                case FrequencyType.MonthlyByCalendarDay:
                    scheduleString = GetMonthlyScheduleString();
                    break;
                case FrequencyType.Alarm:
                    scheduleString = GetAlarmScheduleString();
                    break;
                case FrequencyType.Hourly:
                    scheduleString = GetHourlyScheduleString();
                    break;
                case FrequencyType.MonthlyRelative:
                    scheduleString = GetMonthlyRelativeScheduleString();
                    break;
                case FrequencyType.Once:
                    scheduleString = GetOnceScheduleString();
                    break;
                case FrequencyType.None:
                    // An event-based subscription has no timed schedule to describe.
                    scheduleString = string.Empty;
                    break;
                // Unknown has no case, so it ends up here and throws, as does any value outside
                // the enum.
                default:
                    throw new Exception("Error retrieving schedule string. Frequency type not recognized");
            }

            return scheduleString;
        }

        private string GetMonthlyRelativeScheduleString()
        {
            // Arguments: {0} the week word, {1} Day, {2} the start time. Day is passed as the
            // enum, so it formats as its member name, such as Tuesday, unlike the weekly text,
            // which uses the culture's day name.
            return string.Format(CymeviaLocalization.GetString("MonthlyRelativeScheduleDescriptionFormat"),
                                 GetFrequencyWeekMonthlyRelative(), Day, GetStartTimeString());
        }

        private string GetDailyScheduleString()
        {
            var scheduleString = string.Format(CymeviaLocalization.GetString("DailyScheduleDescriptionFormat"),
                                                GetStartTimeString());

            return scheduleString;
        }

        private string GetWeeklyScheduleString()
        {
            // Arguments: {0} the start time, {1} the day name in the current culture.
            var scheduleString = string.Format(CymeviaLocalization.GetString("WeeklyScheduleDescriptionFormat"),
                                                GetStartTimeString(),
                                                CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(Day));

            return scheduleString;
        }

        private string GetMonthlyScheduleString()
        {
            // Arguments: {0} the start time, {1} the calendar day text, for example "1-3, 5".
            var scheduleString = string.Format(CymeviaLocalization.GetString("MonthlyScheduleDescriptionFormat"),
                                                GetStartTimeString(),
                                                CalendarDayString);

            return scheduleString;
        }

        private static string GetAlarmScheduleString()
        {
            // With no arguments, Format still turns doubled braces into single ones, and a {0} in
            // this resource would throw FormatException.
            var scheduleString = string.Format(CymeviaLocalization.GetString("AlarmScheduleDescription"));

            return scheduleString;
        }

        private string GetOnceScheduleString()
        {
            // The only argument, {0}, is the date and time built from StartTime alone.
            var scheduleString = string.Format(CymeviaLocalization.GetString("OnceScheduleDescriptionFormat"),
                                               GetStartDateTimeString());

            return scheduleString;
        }

        private string GetHourlyScheduleString()
        {
            string scheduleString;
            switch (Hourly)
            {
                case HourlyFrequency.HalfPast:
                    scheduleString = CymeviaLocalization.GetString("HourlyHalfPastScheduleDescription");
                    break;
                case HourlyFrequency.OnTheHour:
                    scheduleString = CymeviaLocalization.GetString("HourlyScheduleDescription");
                    break;
                case HourlyFrequency.QuarterPast:
                    scheduleString = CymeviaLocalization.GetString("HourlyQuarterPastScheduleDescription");
                    break;
                case HourlyFrequency.QuarterTo:
                    scheduleString = CymeviaLocalization.GetString("HourlyQuarterToScheduleDescription");
                    break;
                // All four distinct values have cases, so only a cast value outside 0 to 3 reaches
                // this throw.
                default:
                    throw new Exception("Error retrieving hourly schedule string.  Hourly frequency type not recognized.");
            }

            return scheduleString;
        }

        private string GetStartTimeString()
        {
            // The ticks are placed on 1 January of year 1, so only the time shows; 14:30 formats
            // as "2:30 PM" under en-US.
            var time = new DateTime(StartTime.Ticks);
            return time.ToShortTimeString();
        }

        private string GetStartDateTimeString()
        {
            // The date part is 1 January of year 1 plus any whole days held in StartTime; a
            // StartTime of 1.02:00 gives "1/2/0001 2:00 AM" under en-US.
            var time = new DateTime(StartTime.Ticks);
            return time.ToShortDateString() + " " + time.ToShortTimeString();
        }

        private string GetFrequencyWeekMonthlyRelative()
        {
            string weekFrequency;
            switch (MonthlyRelativeFrequency)
            {
                case MonthlyRelativeFrequencyType.First:
                    weekFrequency = CymeviaLocalization.GetString("MonthlyRelativeFrequencyFirst");
                    break;
                case MonthlyRelativeFrequencyType.Second:
                    weekFrequency = CymeviaLocalization.GetString("MonthlyRelativeFrequencySecond");
                    break;
                case MonthlyRelativeFrequencyType.Third:
                    weekFrequency = CymeviaLocalization.GetString("MonthlyRelativeFrequencyThird");
                    break;
                case MonthlyRelativeFrequencyType.Fourth:
                    weekFrequency = CymeviaLocalization.GetString("MonthlyRelativeFrequencyFourth");
                    break;
                case MonthlyRelativeFrequencyType.Last:
                    weekFrequency = CymeviaLocalization.GetString("MonthlyRelativeFrequencyLast");
                    break;
                default:
                    // Only a cast value outside 0 to 4 reaches this throw.
                    throw new Exception("Error retrieving Monthly Relative frequency string.  Monthly Relative frequency type not recognized.");
            }
            return weekFrequency;
        }
        #endregion Private Members
    }
}
