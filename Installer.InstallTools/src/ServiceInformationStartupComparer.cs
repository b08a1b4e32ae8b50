using System;
using System.Collections.Generic;
using System.Linq;

namespace Installer.InstallTools
{
    /// <summary>
    /// This class determines the startup order for services.
    /// </summary>
    public class ServiceInformationStartupComparer : IComparer<ServiceInformation>
    {
        /// <summary>
        /// A service with an installer order value always starts before one without, ascending by
        /// value; e.g. {"2"} before {"5"}, and {"0"} before {"A"}.
        /// </summary>
        private const int START_X_FIRST = -1;
        private const int START_Y_FIRST = 1;
        private const int ORDER_UNIMPORTANT = 0;

        /// <summary>
        /// Compare two services and determine which one should start before the other.
        /// </summary>
        /// <param name="x">First service.</param>
        /// <param name="y">Second service.</param>
        /// <returns>-1, if x should start first; 1, if y should start first; 0, order doesn't matter.</returns>
        public int Compare(ServiceInformation x, ServiceInformation y)
        {
            // x, y and their Dependencies must be non-null past this point; the store always gives
            // an array.
            var installerOrder = CompareInstallerDependency(x, y);
            if (installerOrder != ORDER_UNIMPORTANT) return installerOrder;

            // No dependencies for either one.
            if ((x.Dependencies.Length == 0) && (y.Dependencies.Length == 0))
            {
                return ORDER_UNIMPORTANT;
            }

            // No dependencies for X. Let X go first.
            if (x.Dependencies.Length == 0) return START_X_FIRST;

            // No dependencies for Y. Let Y go first.
            if (y.Dependencies.Length == 0) return START_Y_FIRST;

            // X depends on Y. Start Y first.
            if (x.Dependencies.Contains(y.Name)) return START_Y_FIRST;

            // Y depends on X. Start X first.
            if (y.Dependencies.Contains(x.Name)) return START_X_FIRST;

            // Only direct dependencies count, so services linked only through a third service
            // compare as equal.
            return ORDER_UNIMPORTANT;
        }

        /// <summary>
        /// Compare custom dependencies seeded by the installers.
        /// </summary>
        /// <param name="x">First service information.</param>
        /// <param name="y">Second service information.</param>
        /// <returns>An integer: 0 = no dependency; -1 - x starts first; 1 - y starts first.</returns>
        private static int CompareInstallerDependency(ServiceInformation x, ServiceInformation y)
        {
            var xDep = GetInstallerDependencyOrder(x);
            var yDep = GetInstallerDependencyOrder(y);

            // Neither one has dependencies.
            if ((xDep < 0) && (yDep < 0)) return ORDER_UNIMPORTANT;

            // One is missing.
            if (xDep < 0) return START_Y_FIRST;
            // A service with an order value goes before one without.
            if (yDep < 0) return START_X_FIRST;

            // Return the order.
            return xDep.CompareTo(yDep);
        }

        /// <summary>
        /// Get the value specifying service order provided by the installer.
        /// </summary>
        /// <param name="x">Service information for X service.</param>
        /// <returns>An integer greater or equal to zero if order was set; -1 - if not.</returns>
        private static int GetInstallerDependencyOrder(ServiceInformation x)
        {
            int depVal;
            // Exactly one entry that parses as a non-negative integer; e.g. {"3"} gives 3, {"3",
            // "A"} and {"-1"} give -1.
            if ((x.Dependencies != null) &&
                (x.Dependencies.Length == 1) &&
                int.TryParse(x.Dependencies[0], out depVal) &&
                (depVal >= 0))
            {
                return depVal;
            }

            return -1;
        }
    }
}
