using System;
using System.Globalization;

namespace Framework.Interfaces.Time
{
    /// <summary>
    /// Every time input here is UTC; the local view comes from the timeZoneInfo and cultureInfo
    /// passed alongside each call.
    /// </summary>
    public interface IIntervalTimeDimension
    {
        /// <summary>
        /// DimensionName is settable, and the set's Add takes its key separately, so the key and
        /// DimensionName can differ.
        /// </summary>
        string DimensionName { get; set; }

        bool Repeats { get; }

        /// <summary>
        /// Takes a UTC timestamp; zone and culture decide which local interval it falls in.
        /// </summary>
        DimensionTimeInterval GetDimensionForTime( DateTime timestampUtc, TimeZoneInfo timeZoneInfo, CultureInfo cultureInfo );

        bool ContainsDimensionValue( string dimensionValueName );

        /// <summary>
        /// Every class already inherits ToString from object, so this member needs no explicit
        /// implementation.
        /// </summary>
        string ToString();

        /// <summary>
        /// ContainsDimensionValue tests the same names this indexer looks up.
        /// </summary>
        DimensionTimeInterval this[ string dimensionValueName ] { get; }

        /// <summary>
        /// Get an interval at a designated number of sub-division of time from a start point.
        /// </summary>
        /// <param name="targetTimeUtc">Starts at this point.</param>
        /// <param name="count">
        /// The number of the interval from the starting point.  Negative numbers are allowed
        /// to indicate "backward in time" but not all dimensions might support that rule.
        /// </param>
        /// <param name="filterValueName">A specific dimension value to restrict the intervals to allow "Tuesdays" only for instance.</param>
        /// <param name="timeZoneInfo">Local time zone information.</param>
        /// <param name="cultureInfo">Locale information of the read-only interval list.</param>
        /// <returns>
        /// Returns a <see cref="DimensionTimeInterval"/> representing the day, hour or minute where "target" should
        /// be.  Not all dimensions are supported.
        /// </returns>
        DimensionTimeInterval GetIntervalAtIndexFromPoint( DateTime targetTimeUtc, int count, string filterValueName, TimeZoneInfo timeZoneInfo, CultureInfo cultureInfo );

        /// <summary>
        /// Get an interval at a designated number of sub-division of time from a start point.
        /// </summary>
        /// <param name="targetTimeUtc">Starts at this point.</param>
        /// <param name="count">
        /// The number of the interval from the starting point.  Negative numbers are allowed
        /// to indicate "backward in time" but not all dimensions might support that rule.
        /// </param>
        /// <param name="timeZoneInfo">Local time zone information.</param>
        /// <param name="cultureInfo">Locale information of the read-only interval list.</param>
        /// <returns>
        /// Returns a <see cref="DimensionTimeInterval"/> representing the day, hour or minute where "target" should
        /// be.  Not all dimensions are supported.
        /// </returns>
        DimensionTimeInterval GetIntervalAtIndexFromPoint( DateTime targetTimeUtc, int count, TimeZoneInfo timeZoneInfo, CultureInfo cultureInfo );

        int GetIndexOfIntervalFromPoint( DateTime anchorTimeUtc, TimeInterval containingInterval, TimeZoneInfo timeZoneInfo, CultureInfo cultureInfo );
    } // interface IIntervalTimeDimension
} // namespace Framework.Interfaces.Time
