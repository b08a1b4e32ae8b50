using System;
using System.Collections.Generic;
using System.Linq;

namespace Installer.InstallTools
{
    /// <summary>
    /// Startup ordering of service lists.
    /// </summary>
    public static class ServiceInformationListExtensions
    {
        /// <summary>
        /// Reorders the list in place so that every service comes after the services of the list
        /// it depends on, directly or through others. Among the services whose dependencies have
        /// all been placed, the next one is the first by <see cref="ServiceInformationStartupComparer"/>
        /// (installer order values first, then services without dependencies), ties keeping list
        /// order. Dependencies on services not in the list are ignored; services caught in a
        /// dependency cycle are placed last, in list order.
        /// </summary>
        public static void SortForStartup(this List<ServiceInformation> services)
        {
            var comparer = new ServiceInformationStartupComparer();
            var pending = new List<ServiceInformation>(services);
            var sorted = new List<ServiceInformation>(services.Count);

            while (pending.Count > 0)
            {
                ServiceInformation next = null;
                foreach (var candidate in pending)
                {
                    if (!IsReady(candidate, pending)) continue;
                    if (next == null || comparer.Compare(candidate, next) < 0) next = candidate;
                }

                if (next == null)
                {
                    sorted.AddRange(pending);
                    break;
                }

                sorted.Add(next);
                pending.Remove(next);
            }

            services.Clear();
            services.AddRange(sorted);
        }

        /// <summary>
        /// True when none of the service's dependencies is still waiting to be placed.
        /// </summary>
        private static bool IsReady(ServiceInformation service, List<ServiceInformation> pending)
        {
            var dependencies = service.Dependencies ?? new string[0];
            return !pending.Any(other => other != service &&
                dependencies.Contains(other.Name, StringComparer.OrdinalIgnoreCase));
        }
    }
}
