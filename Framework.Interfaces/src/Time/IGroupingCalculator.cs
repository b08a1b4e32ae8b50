/*
 * Declares time grouping operations: splitting a span into period boundaries for a chosen
 * GroupingDimension, locating a timestamp within such a boundary list, and turning a date
 * expression into a daylight-saving-adjusted interval.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Framework.Interfaces.Time
{
    public interface IGroupingCalculator
    {
        /// <summary>
        /// The range is exclusive at its start and inclusive at its end.
        /// </summary>
        ReadOnlyCollection<DateTimeOffset> GetGroupingByDimension( DateTimeOffset startTimeExclusive, DateTimeOffset endTimeInclusive, GroupingDimension groupingDimension, CultureInfo cultureInfo, TimeZoneInfo timeZoneInfo );

        int FindGroupingIndex( ReadOnlyCollection<DateTimeOffset> grouping, DateTimeOffset dateTimeOffset );

        /// <summary>
        /// The suppression stops the spelling rule from rejecting Dst in the method name.
        /// </summary>
        [SuppressMessage( "Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dst" )]
        TimeInterval GetDstAdjustedTimeInterval( string dateExpression, TimeZoneInfo zone, CultureInfo culture, DateTimeOffset calculationDate );
    } // interface IGroupingCalculator
} // namespace Framework.Interfaces.Time
