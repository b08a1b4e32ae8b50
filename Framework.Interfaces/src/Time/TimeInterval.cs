using System;

namespace Framework.Interfaces.Time
{
    /// <summary>
    /// A time interval that consists of a start date time and an end date time on the continuous time line.
    /// </summary>
    [Serializable]
    public class TimeInterval : IEquatable<TimeInterval>
    {
        /// <summary>
        /// Gets or sets the start time of the interval.
        /// </summary>
        public DateTimeOffset Start
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the end point of this interval.
        /// </summary>
        public DateTimeOffset End
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a flag indicating if the start of the interval is inclusive (i.e. is a value matching an endpoint contained in the set)
        /// or exclusive (Meaning it is not included)
        /// </summary>
        public bool StartInclusive
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets if the end point of the interval is inclusive (i.e. is a value matching an endpoing contained in the set) or not.
        /// </summary>
        public bool EndInclusive
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a flag indicating if this is a valid time interval (i.e. end time is greater than the start time)
        /// </summary>
        public bool IsValid
        {
            get
            {
                // A zero-length interval counts as valid. The default constructor's MaxValue start
                // and MinValue end make it invalid, and Intersect on disjoint inputs can do the
                // same.
                return End.UtcDateTime >= Start.UtcDateTime;
            }
        }

        public override string ToString()
        {
            // The "s" format prints each endpoint's clock time without its offset, fractional
            // seconds or inclusivity, so different instants can print alike.
            return string.Format("{0} to {1}", Start.ToString("s"), End.ToString("s"));
        }

        /// <summary>
        /// Determines if a time interval comparison is considered starting before this instance
        /// </summary>
        /// <param name="code">The code to check</param>
        /// <returns>A boolean indicating if the given code is considered "before" this instance in this context</returns>
        public static bool TimeStartsBefore(TimeIntervalComparison code)
        {
            return (code == TimeIntervalComparison.CompletelyBefore ||
                     code == TimeIntervalComparison.StartsBeforeEndsAtStart ||
                     code == TimeIntervalComparison.StartsBeforeEndsDuring ||
                     code == TimeIntervalComparison.StartsBeforeEndsWith);
        }

        /// <summary>
        /// Determines if a time interval comparison is considered fully within (contained by) this instance
        /// </summary>
        /// <param name="code">the code to check</param>
        /// <returns>A boolean indicating if the given code is considered "within" this instance in this context</returns>
        public static bool TimeWithin(TimeIntervalComparison code)
        {
            return (code == TimeIntervalComparison.StartsWithEndsDuring ||
                     code == TimeIntervalComparison.StartsWithEndsWith ||
                     code == TimeIntervalComparison.StartsDuringEndsDuring ||
                     code == TimeIntervalComparison.StartsDuringEndsWith);
        }

        /// <summary>
        /// Determines if a time interval comparison is considered starting after this instance
        /// </summary>
        /// <param name="code">The code to check</param>
        /// <returns>A boolean indicating if this instance is considered after the given time interval</returns>
        public static bool TimeStartsAfter(TimeIntervalComparison code)
        {
            return (code == TimeIntervalComparison.CompletelyAfter ||
                     code == TimeIntervalComparison.StartsAtEndEndsAfter);
        }

        /// <summary>
        /// Constructs a new time interval based on the given parameters.
        /// </summary>
        /// <param name="start">The start time of the duration</param>
        /// <param name="end">The end time of the duration</param>
        /// <param name="startInclusive">A boolean flagging if the duration is actually (start, end] or [start, end]</param>
        /// <param name="endInclusive">A boolean flagging if the duration is actually [start, end) or [start, end]</param>
        public TimeInterval(DateTimeOffset start, DateTimeOffset end, bool startInclusive, bool endInclusive)
        {
            Start = start;
            End = end;
            StartInclusive = startInclusive;
            EndInclusive = endInclusive;
        }

        /// <summary>
        /// Obsolete constructor that exists only to block DateTime conversions to DateTimeOffset.  This
        /// will act like the constructor taking start and end as DateTimeOffsets, but throws an exception.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="startInclusive"></param>
        /// <param name="endInclusive"></param>
        [Obsolete("This constructor exists to prevent creating a TimeInterval with DateTimes implicitly converted to DateTimeOffsets. It will always throw an exception when called.", true)]
        public TimeInterval(DateTime start, DateTime end, bool startInclusive, bool endInclusive)
        {
            Start = start;
            End = end;
            StartInclusive = startInclusive;
            EndInclusive = endInclusive;
            throw new ArgumentException("TimeIntervals cannot be constructed with DateTime start and end times without a TimeZoneInfo");
        }

        /// <summary>
        /// A constructor that accepts <see cref="DateTime"/>s that don't have time zone information in favor
        /// of the provided <see cref="TimeZoneInfo"/>
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="timeZone"></param>
        /// <param name="startInclusive"></param>
        /// <param name="endInclusive"></param>
        public TimeInterval(DateTime start, DateTime end, TimeZoneInfo timeZone, bool startInclusive, bool endInclusive)
        {
            if(timeZone == null)
            {
                throw new ArgumentNullException("timeZone");
            }
            // The ticks are taken as wall-clock time in timeZone whatever their Kind, while
            // GetUtcOffset still reads Kind to pick the offset.
            Start = new DateTimeOffset(start.Ticks, timeZone.GetUtcOffset(start));
            End = new DateTimeOffset(end.Ticks, timeZone.GetUtcOffset(end));
            StartInclusive = startInclusive;
            EndInclusive = endInclusive;
        }

        /// <summary>
        /// Constructs a new time interval that is a copy of the <paramref name="toCopy"/>
        /// </summary>
        /// <param name="toCopy"></param>
        public TimeInterval(TimeInterval toCopy)
        {
            if (toCopy == null)
            {
                throw new ArgumentNullException(string.Format("Tried copy a null in constructor for {0}", this));
            }
            Start = toCopy.Start;
            End = toCopy.End;
            StartInclusive = toCopy.StartInclusive;
            EndInclusive = toCopy.EndInclusive;
        }

        /// <summary>
        /// The default constructor will produce an "empty" or invalid range.  It can be used when
        /// building up unions.
        /// </summary>
        public TimeInterval()
        {
            // A MaxValue start and MinValue end give an empty interval: IsValid is false and
            // Contains matches no point, so any real start is earlier and any real end later.
            Start = DateTimeOffset.MaxValue;
            End = DateTimeOffset.MinValue;
            StartInclusive = false;
            EndInclusive = false;
        }

        public bool Equals(TimeInterval other)
        {
            if (other == null)
            {
                return false;
            }
            // Only Start and End take part, and the inclusive flags are ignored, so [a, b) equals
            // [a, b]. DateTimeOffset equality compares UTC instants, so the same moment at
            // different offsets is equal.
            return (Start == other.Start) && (End == other.End);
        }
        public override bool Equals(Object obj)
        {
            return this.Equals(obj as TimeInterval);
        }
        public override int GetHashCode()
        {
            // A constant hash stays consistent with Equals even though Start and End can change
            // after the instance is stored.
            return 0;
        }
        public static bool operator == (TimeInterval ti1, TimeInterval ti2)
        {
            if (ReferenceEquals(ti1, null) && ReferenceEquals(ti2, null))
            {
                // both null, so they're equal
                return true;
            }
            if (ReferenceEquals(ti1, null) || ReferenceEquals(ti2, null))
            {
                // only one is null, so they're not equal
                return false;
            }
            // Same rule as Equals: instants only, flags ignored.
            return (ti1.Start == ti2.Start) && (ti1.End == ti2.End);
        }
        public static bool operator != (TimeInterval ti1, TimeInterval ti2)
        {
            return !(ti1 == ti2);
        }

        public TimeIntervalComparison Compare(TimeInterval other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            
            // DateTimeOffset.CompareTo yields -1, 0 or 1, so each sum plus 3 lies in 1..5 and the
            // code is a two-digit number from 11 to 55. Example: this [2, 3] against other [1, 4]
            // gives a start of 1 - 1 + 3 = 3 and an end of 1 - 1 + 3 = 3, so 33. The inclusive
            // flags play no part.
            int startComparison = this.Start.CompareTo(other.Start) + this.Start.CompareTo(other.End) + 3;
            int endComparison = this.End.CompareTo(other.Start) + this.End.CompareTo(other.End) + 3;
            return (TimeIntervalComparison)(10 * startComparison + endComparison);
        }

        public bool Contains(DateTimeOffset timePoint)
        {
            // A point strictly inside always matches; an endpoint matches only when its inclusive
            // flag is set. Comparisons are by UTC instant.
            return ((timePoint > Start && timePoint < End) ||
                    (timePoint == Start && StartInclusive) ||
                    (timePoint == End && EndInclusive));
        }

        public static TimeInterval Intersect(TimeInterval interval1, TimeInterval interval2)
        {
            if (interval1 == null)
            {
                throw new ArgumentNullException("interval1");
            }
            if (interval2 == null)
            {
                throw new ArgumentNullException("interval2");
            }

            TimeInterval i = new TimeInterval();

            // The later start wins. On a tie the bound is inclusive only if both inputs include
            // it.
            int startValue = DateTimeOffset.Compare(interval1.Start, interval2.Start);
            if(startValue > 0)
            {
                i.Start = interval1.Start;
                i.StartInclusive = interval1.StartInclusive;
            }
            else if(startValue < 0)
            {
                i.Start = interval2.Start;
                i.StartInclusive = interval2.StartInclusive;
            }
            else
            {
                i.Start = interval1.Start;
                i.StartInclusive = interval1.StartInclusive && interval2.StartInclusive;
            }

            // The earlier end wins, with the same tie rule. Disjoint inputs give an End before the
            // Start, which IsValid reports as false; nothing here throws for that.
            int endValue = DateTimeOffset.Compare(interval1.End, interval2.End);
            if (endValue < 0)
            {
                i.End = interval1.End;
                i.EndInclusive = interval1.EndInclusive;
            }
            else if (endValue > 0)
            {
                i.End = interval2.End;
                i.EndInclusive = interval2.EndInclusive;
            }
            else
            {
                i.End = interval1.End;
                i.EndInclusive = interval1.EndInclusive && interval2.EndInclusive;
            }

            return i;
        }
    }
}
