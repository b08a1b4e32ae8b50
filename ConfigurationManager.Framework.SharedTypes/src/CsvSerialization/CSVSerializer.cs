using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ConfigurationManager.Framework.SharedTypes.Utilities;

namespace ConfigurationManager.Framework.SharedTypes.CsvSerialization
{
    /// <summary>
    /// Serializes a collection of class objects
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CSVSerializer<T> where T: new()
    {
        /// <summary>
        /// Serializes a list of typed objects to a CSV file located at the specified path.
        /// </summary>
        /// <param name="collection">The list of typed objects to serialize</param>
        /// <param name="folderpath">The file path to serialize the list to</param>
        /// <returns>True on success</returns>
        public bool Serialize(IEnumerable<T> collection,string folderpath,string fileName)
        {
            // Writing and reading use the same ordered column list, so written fields line up with
            // the properties they are read back into.
            var orderedColumns = GetOrderedColumns();
            var total = orderedColumns.Count();
            // The file is created or overwritten, not appended to. No header row is written, so
            // every line is a data row.
            using (TextWriter tw = new StreamWriter(Path.Combine(folderpath, fileName)))
            {
                foreach (var t in collection)
                {
                    StringBuilder line = new StringBuilder();
                    int index = 0;

                    foreach (PropertyInfo pi in orderedColumns)
                    {
                        // A null property value is written as an empty field. Values are formatted
                        // with the current culture.
                        string value = Convert.ToString(pi.GetValue(t, null));
                        if (value.Contains(","))
                        {
                            line.AppendFormat("{0}", value);
                        }
                        else
                        {
                            line.Append(value);
                        }

                        // A comma goes between columns but not after the last one. With 3 columns,
                        // a row is "a,b,c".
                        if (index < total - 1)
                            line.Append(",");
                        index++;
                    }
                    tw.WriteLine(line.ToString());
                }
            }
            // Always returns true. A failure surfaces as an exception instead.
            return true;
        }

        private static IOrderedEnumerable<PropertyInfo> GetOrderedColumns()
        {
            // Picks properties marked with CsvElementAttribute and sorts them by Order. OrderBy is
            // stable, so properties with equal Order keep reflection order.
            return
                typeof (T)
                    .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .Where(p => p.GetCustomAttributes(typeof(CsvElementAttribute), false).Count() > 0)
                    .OrderBy(pi => (pi.GetCustomAttributes(typeof(CsvElementAttribute), false).First() as CsvElementAttribute).Order);
        }

        /// <summary>
        /// Deserialize a csv file into a collection
        /// </summary>
        /// <param name="folderPath">The directory to read the file from</param>
        /// <param name="fileName">The file to read</param>
        /// <returns>A collection of T objects</returns>
        public IEnumerable<T> Deserialize(string folderPath, string fileName)
        {
            // Nothing is read until the result is enumerated.
            return Deserialize(Path.Combine(folderPath, fileName));
        }

        /// <summary>
        /// Deserialize a csv file into a collection
        /// </summary>
        /// <param name="filePath">The file to retrieve deserialized objects from</param>
        /// <returns>A collection of T objects</returns>
        public IEnumerable<T> Deserialize(string filePath)
        {
            var orderedColumn = GetOrderedColumns();
            int totalColumns = 0;
            totalColumns = orderedColumn.Count();
            // Because this is an iterator, the file is opened only when enumeration starts. It is
            // closed when enumeration ends or is disposed.
            using (StreamReader sr = new StreamReader(filePath))
            {
                while (sr.Peek() > 0)
                {
                    string[] values = sr.ReadLine().Split(',');
                    // A line whose field count differs from the column count is skipped silently.
                    // This includes a line with a value containing a comma.
                    if (values.Count() != totalColumns)
                        continue;
                    var objToReturn = new T();
                    int index = 0;

                    foreach (PropertyInfo pi in orderedColumn)
                    {
                        // Each field is converted to the property's type. A value-type field that
                        // fails to parse comes back from the converter as null.
                        pi.SetValue(objToReturn, DataTypeConverter.Convert(values[index], pi.PropertyType), null);
                        index++;
                    }
                    yield return objToReturn;
                }
            }
        }
    }
}
