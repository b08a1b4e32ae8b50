/*
 * Holds a named list of viewing-period entries whose collection is created on demand, so callers
 * can add to it without a null check.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Framework.Interfaces.Time
{
    /// <summary>
    /// A list of <see cref="ViewingPeriodDateListEntry"/>s to be presented to an end user.
    /// </summary>
    public class ViewingPeriodDateList
    {
        private Collection<ViewingPeriodDateListEntry> _entries;

        public string Name
        {
            get;
            set;
        }
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public Collection<ViewingPeriodDateListEntry> Entries
        {
            get
            {
                // Creates the collection on first read. If the setter has stored null, the next
                // read replaces it with a fresh empty collection.
                return _entries ?? (_entries = new Collection<ViewingPeriodDateListEntry>());
            }
            set
                {
                _entries = value;
            }
        }
    }
}
