using System;
using System.Globalization;

namespace Framework.Interfaces.Time
{
    /// <summary>
    /// A <see cref="TimeInterval"/> that knows the dimension factory that created it.
    /// </summary>
    public class DimensionTimeInterval : TimeInterval
    {
        /// <summary>
        /// Copies Start, End and the inclusive flags from baseTime; a null baseTime makes the base
        /// constructor throw ArgumentNullException. A null factory is accepted here but makes every
        /// Next and Previous call throw. Equality is inherited, so ValueName and the factory play
        /// no part in Equals.
        /// </summary>
        public DimensionTimeInterval(string valueName, TimeInterval baseTime, IIntervalTimeDimension factory) : base(baseTime)
        {
            ValueName = valueName;
            _originatingFactory = factory;
        }
        public override string ToString()
        {
            // A null ValueName leaves a leading space.
            return string.Format("{0} {1}", ValueName, base.ToString());
        }
        public string ValueName
        {
            get
            {
                return _valueName;
            }
            set
            {
                _valueName = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="TimeInterval"/> for the next value in the factory that created this instance
        /// </summary>
        /// <returns>The next <see cref="DimensionTimeInterval"/> in the time dimension.</returns>
        public DimensionTimeInterval Next(TimeZoneInfo timeZoneInfo, CultureInfo cultureInfo)
        {
            // The overloads without a filter pass null for it.
            return Next(1, null, timeZoneInfo, cultureInfo);
        }
        /// <summary>
        /// Gets the <see cref="TimeInterval"/> <paramref name="count"/> intervals into the future.
        /// </summary>
        /// <param name="count">the number of intervals to advance to find a result.</param>
        /// <returns>a <see cref="DimensionTimeInterval"/> containing the time information for the <paramref name="count"/>
        /// interval from this instance.</returns>
        public DimensionTimeInterval Next(int count, TimeZoneInfo timeZoneInfo, CultureInfo cultureInfo)
        {
            return Next(count, null, timeZoneInfo, cultureInfo);
        }
        /// <summary>
        /// Gets all time intervals matching the given filter up to the requested count.  Filter style is user defined and implementation specific.
        /// </summary>
        /// <param name="count">the number of intervals to advance to find a result.</param>
        /// <param name="filter">the filter to use to determine which intervals to select</param>
        /// <param name="timeZoneInfo "> the time zone</param>
        /// <param name="cultureInfo"> the culture information to use to generate labels</param>
        /// <returns>an enumerable of <see cref="DimensionTimeInterval"/> containing the time information for the <paramref name="count"/>
        /// interval from this instance.</returns>
        public DimensionTimeInterval Next(int count, string filter, TimeZoneInfo timeZoneInfo, CultureInfo cultureInfo)
        {
            if (_originatingFactory == null)
            {
                throw new InvalidOperationException(string.Format("The time dimension value {0} has no connected factory.", ValueName));
            }
            // The lookup starts one tick after Start, taken in UTC, so the reference point lies
            // just past this interval's start boundary rather than on it. count and filter pass
            // through unchanged, and negative counts come from Previous.
            return _originatingFactory.GetIntervalAtIndexFromPoint(Start.UtcDateTime.AddTicks(1), count, filter, timeZoneInfo, cultureInfo);
        }
        /// <summary>
        /// Gets the <see cref="TimeInterval"/> for the previous value in the factory that created this instance
        /// </summary>
        /// <returns>The next <see cref="TimeInterval"/> in the time dimension.</returns>
        public DimensionTimeInterval Previous(TimeZoneInfo timeZoneInfo, CultureInfo cultureInfo)
        {
            // One step back is a count of -1 through the same factory lookup.
            return Next(-1, null, timeZoneInfo, cultureInfo);
        }
        /// <summary>
        /// Gets the <see cref="TimeInterval"/> <paramref name="count"/> intervals into the past.
        /// </summary>
        /// <param name="count">the number of intervals to advance to find a result.</param>
        /// <returns>a <see cref="TimeInterval"/> containing the time information for the <paramref name="count"/>
        /// interval from this instance.</returns>
        public DimensionTimeInterval Previous(int count, TimeZoneInfo timeZoneInfo, CultureInfo cultureInfo)
        {
            // In an unchecked context, negating int.MinValue gives int.MinValue, so that count
            // would not move backwards.
            return Next(-count, null, timeZoneInfo, cultureInfo);
        }
        /// <summary>
        /// Gets time intervals, in reverse chronological order, matching the given filter up to the requested count.  Filter style is user defined and implementation specific.
        /// </summary>
        /// <param name="count">the number of intervals to advance to find a result.</param>
        /// <param name="filter">the filter to use to determine which intervals to select</param>
        /// <returns>a <see cref="TimeInterval"/> containing the time information for the <paramref name="count"/>
        /// interval from this instance.</returns>
        public DimensionTimeInterval Previous(int count, string filter, TimeZoneInfo timeZoneInfo, CultureInfo cultureInfo)
        {
            return Next(-count, filter, timeZoneInfo, cultureInfo);
        }

        private readonly IIntervalTimeDimension _originatingFactory;
        private string _valueName;
    }
}
