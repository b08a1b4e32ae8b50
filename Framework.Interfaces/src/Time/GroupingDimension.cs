namespace Framework.Interfaces.Time
{
    /// <summary>
    /// Defines a time-based grouping based on the unit of time that the
    /// extent of a range of time will be divided into in order to create 
    /// a timeline containing a series of calendar periods.
    /// </summary>
    public enum GroupingDimension
    {
        /// <summary>
        /// Can be Minutes, Hours, Days, Weeks, Months, or Years.
        /// </summary>
        Minutes,
        /// <summary>
        /// Members are numbered implicitly, Minutes = 0 through Years = 5, in order from finest to
        /// coarsest unit.
        /// </summary>
        Hours,
        Days,
        Weeks,
        Months,
        Years
    } // enum GroupingDimension
} // namespace Framework.Interfaces.Time
