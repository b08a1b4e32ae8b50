/*
 * Picks the display name for a service: the DisplayName when it is not blank, otherwise the Name.
 */
using System;

namespace Installer.InstallTools
{
    public class DefaultServiceFormatter : IServiceFormatter
    {
        public string FormatDisplayName(ServiceInformation service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }
            // A display name that is only whitespace counts as missing, so the Name is used in its
            // place.
            if (string.IsNullOrWhiteSpace(service.DisplayName))
            {
                return service.Name;
            }
            return service.DisplayName;
        }
    }
}
