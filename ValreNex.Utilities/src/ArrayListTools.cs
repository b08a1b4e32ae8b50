using System;
using System.Collections;

namespace ValreNex.Utilities
{
    /// <summary>
    /// Keeps the first occurrence of each item in its original order.
    /// </summary>
    public class ArrayListTools
    {
        /// <summary>
        /// Returns an ArrayList with Duplicates Removed
        /// </summary>
        public static ArrayList RemoveDuplicates(ArrayList arrayList)
        {
            ArrayList retList = new ArrayList();
                foreach (object obj in arrayList)
                {
                    // Contains compares with Equals and scans the whole result, so the cost grows
                    // with the square of the count.
                    if (!retList.Contains(obj))
                    {
                        retList.Add(obj);
                    }
                }
            return retList;
        }

        /// <summary>
        /// Returns a Long[] of the Coverted String ArrayList
        /// </summary>
        public static long[] StringArrayListToLongArray(ArrayList list)
        {
            // Convert ArrayList to long[]
            long[] intList = new long[list.Count];

            for (int i = 0; i < list.Count; i++)
            {
                // A null entry becomes 0; text that is not a whole number or is outside the long
                // range throws.
                intList[i] = Convert.ToInt64(list[i]);
            }
            return intList;
        }
    }
}
