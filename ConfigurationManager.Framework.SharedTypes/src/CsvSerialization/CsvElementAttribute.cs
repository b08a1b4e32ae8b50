using System;

namespace ConfigurationManager.Framework.SharedTypes.CsvSerialization
{
    /// <summary>
    /// Only one is allowed per property. CSVSerializer ignores any property without this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class CsvElementAttribute : System.Attribute
    {
        int _order;
        string _header = string.Empty;

        /// <summary>
        /// Creates an instance of a Csv Element Attribute
        /// </summary>
        /// <param name="header">The header name of the csv element</param>
        /// <param name="order">The order to serialize/deserialize the member in</param>
        public CsvElementAttribute(string header, int order)
        {
            // A null header is stored as empty, so Header is never null.
            _header = header ?? string.Empty;
            // Sets the column position. Lower values come first in both writing and reading.
            _order = order;
        }

        /// <summary>
        /// The header name for the CSV element
        /// </summary>
        public string Header
        {
            get { return _header;  }
        }

        /// <summary>
        /// The order of the CSV element
        /// </summary>
        public int Order
        {
            get { return _order; }
        }
    }  
}
