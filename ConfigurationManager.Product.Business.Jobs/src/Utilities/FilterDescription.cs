/*
 * Holds one filter read from job arguments: a list of names and a FilterOut flag, which the
 * callers apply. Both keep their constructor defaults only until GetInputs runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConfigurationManager.Business.Core;

namespace ConfigurationManager.Product.Business.Jobs.Utilities
{
    public class FilterDescription
    {
        public bool FilterOut;
        public List<string> ItemsToFilter;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterDescription"/> class.
        /// </summary>
        public FilterDescription()
        {
            ItemsToFilter = new List<string>();
            FilterOut = false;
        }

        public void GetInputs(IList<Argument> Arguments, string filterType)
        {
            // The argument names are built from filterType: "Files" looks up "FilesToFilter" and
            // "FilterOutFiles". A duplicated name makes SingleOrDefault throw.
            var itemsToFilterArgument = Arguments.SingleOrDefault(p => (p.Name.Equals(filterType + "ToFilter")));
            var filterOutArgument = Arguments.SingleOrDefault(p => (p.Name.Equals("FilterOut" + filterType)));

            // A missing or blank list sets ItemsToFilter to null rather than to an empty list,
            // while "a;b" gives ["a", "b"]. A missing flag gives false.
            ItemsToFilter = itemsToFilterArgument != null ? (!string.IsNullOrEmpty(itemsToFilterArgument.Value.Trim()) ? itemsToFilterArgument.Value.Split(';').ToList() : null) : null;
            FilterOut = filterOutArgument != null ? Convert.ToBoolean(filterOutArgument.Value) : false;
        }
    }
}
