using ConfigurationManager.Model;
using System.Collections;
using System.ComponentModel;

namespace ConfigurationManager.Behaviors
{
    /// <summary>
    /// Compares 2 sizes from 2 Attachment objects
    /// Used when sorting attachments by size in the WPF Attachments DataGrid
    /// </summary>
    public class FileSizeComparer : IComparer
    {
        /// <summary>
        /// Must match the grid's current sort direction; Compare reverses its result for
        /// Descending.
        /// </summary>
        public ListSortDirection SortDirection
        { get; set; }

        /// <summary>
        /// Compares the sizes of two attachment objects, taking
        /// their units of measurement into account.
        /// </summary>
        /// <returns>The result of comparing the two sizes.</returns>
        public int Compare(object x, object y)
        {
            //Get each Attachment size and split it into a string array with the size in element 0 and unit of measurement in element 1
            string[] size1 = (x as Attachment).Size.Split();
            // Size must hold a number and a unit separated by white space, e.g. "12.5 MB". With
            // fewer than two parts, the unit lookup throws.
            string[] size2 = (y as Attachment).Size.Split();

            // The unit rank decides first. Only when neither side outranks the other are the
            // numbers compared, parsed with the current culture, so a unit outside the four also
            // falls back to the numbers.
            var sortDirection = SortDirection;
            
            //If the sort direction is Ascending, compare the two sizes
            if(sortDirection == ListSortDirection.Ascending)
            {
                //If the unit of measurement is greater than on side, return that it is greater on that side
                if(size1[1] == "GB" && (size2[1] == "MB" || size2[1] == "KB" || size2[1] == "bytes")
                    || (size1[1] == "MB" && (size2[1] == "KB" || size2[1] == "bytes")
                    || (size1[1] == "KB" && size2[1] == "bytes"))) 
                {
                    // Units rank GB > MB > KB > bytes, so "1 KB" sorts above "900 bytes"
                    // regardless of the numbers.
                    return 1;
                }

                //If the unit of measurement is greater than on side, return that it is greater on that side
                if(size2[1] == "GB" && (size1[1] == "MB" || size1[1] == "KB" || size1[1] == "bytes")
                    || (size2[1] == "MB" && (size1[1] == "KB" || size1[1] == "bytes")
                    || (size2[1] == "KB" && size1[1] == "bytes")))
                {
                    return -1;
                }

                //The attachments are both the same unit of measurement, compare the two sizes.
                return double.Parse(size1[0]).CompareTo(double.Parse(size2[0]));
            }

            //If the sort direction is Descending, compare the two sizes

                //If the unit of measurement is greater than on side, return that it is greater on that side
                if(size1[1] == "GB" && (size2[1] == "MB" || size2[1] == "KB" || size2[1] == "bytes")
                    || (size1[1] == "MB" && (size2[1] == "KB" || size2[1] == "bytes")
                    || (size1[1] == "KB" && size2[1] == "bytes")))
                {
                    // Descending returns the opposite of each ascending case, so larger units come
                    // first.
                    return -1;
                }

                //If the unit of measurement is greater than on side, return that it is greater on that side
                if(size2[1] == "GB" && (size1[1] == "MB" || size1[1] == "KB" || size1[1] == "bytes")
                    || (size2[1] == "MB" && (size1[1] == "KB" || size1[1] == "bytes")
                    || (size2[1] == "KB" && size1[1] == "bytes")))
                {
                    return 1;
                }

                //The attachments are both the same unit of measurement, compare the two sizes.
                return double.Parse(size2[0]).CompareTo(double.Parse(size1[0]));
        }
    }
}
