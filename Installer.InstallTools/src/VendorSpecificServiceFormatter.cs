/*
 * Builds display names that carry a vendor prefix. The prefix is normally the trimmed product name
 * plus a space, and it is added only when the name does not already start with it.
 */
using System;

namespace Installer.InstallTools
{
    public class VendorSpecificServiceFormatter : IServiceFormatter
    {
        public string Manufacturer { get; }

        public string ProductName { get; }

        public string Prefix { get; }

        public VendorSpecificServiceFormatter(string manufacturer, string productName)
        {
            Manufacturer = manufacturer ?? string.Empty;
            ProductName = productName ?? string.Empty;
            // A null product name becomes empty, which gives a prefix of a single space.
            // Prefix.Length is therefore at least 1 after this line.
            Prefix = ProductName.Trim() + " ";
            // A manufacturer starting with this name, in any case, gets a fixed prefix instead of
            // the product name.
            if (Manufacturer.StartsWith("Zallanex Electric", StringComparison.OrdinalIgnoreCase))
            {
                Prefix = "ION ";
            }
        }

        public string FormatDisplayName(ServiceInformation service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }
            var displayName = !string.IsNullOrWhiteSpace(service.DisplayName) ? service.DisplayName : service.Name;
            // The case-insensitive check keeps the prefix from being added twice. For example,
            // with prefix "Tool ", the name "tool Agent" stays unchanged, while "Agent" becomes
            // "Tool Agent".
            if (Prefix.Length > 0 && !PrefixPresent(displayName))
            {
                displayName = $"{Prefix}{displayName}";
            }
            return displayName;
        }

        private bool PrefixPresent(string displayName)
        {
            return displayName.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase);
        }
    }
}
