// Stand-in for the installer engine's IONPropertiesApplication.PropertiesHandler, as 011's
// ConfigureSQL uses it: AddSoftwareNodes, InstallComputer, UpdateScheduler (connection string,
// setup type) -> bool. These write the product's own records (software and computer nodes,
// scheduler settings) in its databases; what they write belongs to the installer engine and is not
// known here, so each refuses with NotSupportedException. Nothing the program runs calls them
// (only installer scripts reach the ConfigureSQL methods that do).
using System;

namespace IONPropertiesApplication
{
    public static class PropertiesHandler
    {
        public static bool AddSoftwareNodes(string connectionString, string setupType)
        {
            throw NotAvailable("AddSoftwareNodes");
        }

        public static bool InstallComputer(string connectionString, string setupType)
        {
            throw NotAvailable("InstallComputer");
        }

        public static bool UpdateScheduler(string connectionString, string setupType)
        {
            throw NotAvailable("UpdateScheduler");
        }

        private static NotSupportedException NotAvailable(string operation)
        {
            return new NotSupportedException(operation + " is an installer-engine operation, which is not part of this build.");
        }
    }
}
