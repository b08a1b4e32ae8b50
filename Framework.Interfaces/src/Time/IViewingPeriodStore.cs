using System.Collections.Generic;

namespace Framework.Interfaces.Time
{
    /// <summary>
    /// Abstraction of an external source of viewing period date ranges.
    /// </summary>
    public interface IViewingPeriodStore
    {
        /// <summary>
        /// Returns an IEnumerable, so enumerate once and materialize it if reused.
        /// </summary>
        IEnumerable<ViewingPeriodDateList> GetViewingPeriods();
    } // interface IViewingPeriodStore
} // namespace Framework.Interfaces.Time
