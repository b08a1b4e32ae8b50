/*
 * Finds the computer's Active Directory domain name once per process and caches it. Later calls
 * return the cached name, which is null when the machine belongs to no domain. The lock keeps the
 * first lookup to a single caller.
 */
using System.DirectoryServices.ActiveDirectory;

namespace Framework.Common.Security
{
    /// <summary>
    /// Utilities for Windows authentication.
    /// </summary>
    public static class WindowsAuthenticationUtilities
    {
        public static string GetActiveDirectoryNameOfCurrentMachine()
        {
            lock (s_ActiveDirectoryNameOfCurrentMachineLock)
            {
                if (s_ActiveDirectoryNameOfCurrentMachineSet) { return s_ActiveDirectoryNameOfCurrentMachine; }

                try
                {
                    s_ActiveDirectoryNameOfCurrentMachine = Domain.GetComputerDomain().Name;
                }
                catch (ActiveDirectoryObjectNotFoundException)
                {
                    s_ActiveDirectoryNameOfCurrentMachine = null;
                }

                // Set after a failure too, so a null result is also cached and the lookup is never
                // retried.
                s_ActiveDirectoryNameOfCurrentMachineSet = true;

                return s_ActiveDirectoryNameOfCurrentMachine;
            }
        }

        private static readonly object s_ActiveDirectoryNameOfCurrentMachineLock = new object();
        private static bool s_ActiveDirectoryNameOfCurrentMachineSet;
        private static string s_ActiveDirectoryNameOfCurrentMachine;
    }
}
