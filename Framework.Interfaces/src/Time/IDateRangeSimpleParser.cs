using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Framework.Interfaces.Time
{
    /// <summary>
    /// Grammar inspired by common brute force parsing methods and 
    /// existing web date range
    /// expressions.
    /// 
    /// Based on time of day:
    /// "now"
    /// "noon"
    /// "midnight"
    /// "rightnow"
    /// 
    /// Based on date:
    /// "today"
    /// "tomorrow"
    /// "yesterday"
    /// "this month"
    /// "last month"
    /// "next month"
    /// "this year"
    /// "last year"
    /// "next year"
    /// "month to date" = "MTD"
    /// "year to date" = "YTD"
    /// 
    /// Based on days of week:
    /// "Sunday"
    /// "Saturday"
    /// "last Sunday"
    /// "next Saturday"
    /// "this Saturday"
    /// 
    /// Based on mixture:
    /// "Saturday midnight"
    /// "this Sunday noon"
    /// "last Tuesday last week"
    /// </summary>
    public interface IDateRangeSimpleParser
    {
        TimeInterval InterpretDateRange( string dateRangeExpression );

        /// <summary>
        /// Zone and culture are passed by name here; the next overload takes the resolved objects
        /// instead.
        /// </summary>
        TimeInterval InterpretDateRange( string dateRangeExpression, string timeZone, string culture, DateTime? utcNow );

        /// <summary>
        /// utcNow is nullable, so callers may leave out the reference time.
        /// </summary>
        TimeInterval InterpretDateRange( string dateRangeExpression, TimeZoneInfo timeZoneInfo, CultureInfo cultureInfo, DateTime? utcNow );

        /// <summary>
        /// Writes the interpreted interval through the ref destination and returns a string; CA1045
        /// is suppressed to allow that ref parameter.
        /// </summary>
        [SuppressMessage( "Microsoft.Design", "CA1045:DoNotPassTypesByReference" )]
        string TestDateRangeExpression( ref TimeInterval destination, string dateRangeExpression );

        [SuppressMessage( "Microsoft.Design", "CA1045:DoNotPassTypesByReference" )]
        string TestDateRangeExpression( ref TimeInterval destination, string dateRangeExpression, TimeZoneInfo timeZoneInfo );
    } // interface IDateRangeSimpleParser
} // namespace Framework.Interfaces.Time
