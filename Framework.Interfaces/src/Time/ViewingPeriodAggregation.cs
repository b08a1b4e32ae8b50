/*
 * Plain settable properties describe one aggregation choice offered by an entry; nothing here
 * validates Key, Name or SortOrder or limits how many entries are the default selection.
 */
namespace Framework.Interfaces.Time
{
    /// <summary>
    /// An aggregation kind for a <see cref="ViewingPeriodDateListEntry"/>.
    /// </summary>
    public class ViewingPeriodAggregation
    {
        public bool IsDefaultSelection
        {
            get;
            set;
        }
        public int Key
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public string ResourceClassName
        {
            get;
            set;
        }
        public double SortOrder
        {
            get;
            set;
        }
    }
}
