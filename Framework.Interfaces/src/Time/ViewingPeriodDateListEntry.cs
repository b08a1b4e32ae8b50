/*
 * Describes one viewing period offered to a user: its key, name, resource class, minimum refresh
 * interval, and the aggregations and formula strings allowed with it. Both collections are created
 * on first read, so callers can add to them at once.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Framework.Interfaces.Time
{
    /// <summary>
    /// Represents a restricted list of user time intervals.
    /// </summary>
    public class ViewingPeriodDateListEntry
    {
        private Collection<ViewingPeriodAggregation> _allowedAggregations;
        private Collection<string> _formulas;

        public string Name
        {
            get;
            set;
        }
        public int Key
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as given; no range is enforced, so zero or negative values pass through.
        /// </summary>
        public int MinimumRefreshSeconds
        {
            get;
            set;
        }
        public string ResourceClassName
        {
            get;
            set;
        }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public Collection<ViewingPeriodAggregation> AllowedAggregations
        {
            get
            {
                // Assigning null through the setter is allowed; the next read swaps in a new empty
                // collection rather than returning null.
                return _allowedAggregations ?? (_allowedAggregations = new Collection<ViewingPeriodAggregation>());
            }
            set
            {
                _allowedAggregations = value;
            }
        }
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public Collection<string> Formulas
        {
            get
            {
                // The same lazy pattern as AllowedAggregations: a null value is replaced by an
                // empty collection when read.
                return _formulas ?? (_formulas = new Collection<string>());
            }
            set
            {
                _formulas = value;
            }
        }
    }
}
