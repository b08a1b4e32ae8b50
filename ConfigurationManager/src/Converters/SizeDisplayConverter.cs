/*
 * A one-way WPF binding converter: Convert scales a numeric value down by 1024 per unit step and
 * formats it, while ConvertBack throws, so a binding that uses it must not write back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ConfigurationManager.Converters
{
    /// <summary>
    /// Shows a byte count as bytes, KB, MB or GB with three decimals, in the given culture.
    /// </summary>
    public class SizeDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            double size = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            string[] sizes = { "bytes", "KB", "MB", "GB" };
            int order = 0;
            // Scaling stops at GB: 5,000,000,000 divides three times to about 4.657 and shows as
            // "4.657 GB"; larger values stay in GB.
            while (Math.Abs(size) >= 1024 && order + 1 < sizes.Length)
            {
                order++;
                size /= 1024;
            }

            return string.Format("{0} {1}", size.ToString("F3", culture ?? CultureInfo.CurrentCulture), sizes[order]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
