using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel
{
    /// <summary>
    /// One item of a component, with its attributes as name/value strings.
    /// </summary>
    public class ComponentItem
    {
        public ComponentItem()
        {
            Attributes = new ObservableCollection<ItemAttribute>();
        }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool Processed { get; set; }

        public ObservableCollection<ItemAttribute> Attributes { get; set; }

        /// <summary>
        /// The value of the first attribute with this name (ignoring case), or null.
        /// </summary>
        public string GetAttributeValue(string attributeName)
        {
            var attribute = Attributes.FirstOrDefault(a => string.Equals(a.Name, attributeName, StringComparison.OrdinalIgnoreCase));
            return attribute == null ? null : attribute.Value;
        }

        /// <summary>
        /// The attribute value converted to T. Values are written in the invariant culture (dates
        /// round-trip); a missing or unreadable value gives defaultValue.
        /// </summary>
        public T GetAttributeValue<T>(string attributeName, T defaultValue)
        {
            string value = GetAttributeValue(attributeName);
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            try
            {
                if (typeof(T) == typeof(DateTime))
                {
                    return (T)(object)DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                }

                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
            }
            catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex is ArgumentException || ex is OverflowException)
            {
                return defaultValue;
            }
        }
    }
}
